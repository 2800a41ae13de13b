/*
 * Offers a code fix for diagnostics with the id PostBackAnalyzer that rewrites uses of IsPostBack
 * into a call on RequestHelper. RegisterCodeFixesAsync picks the identifier under the first
 * reported diagnostic, and PostBack then decides by syntax shape. When the identifier is the name
 * part of a member access, the whole access is replaced; otherwise the bare identifier is replaced
 * by a new member access. Identifiers with any other text leave the document unchanged.
 */
using System.Collections.Immutable;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.Editing;
using Microsoft.CodeAnalysis.CSharp;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CSharp.Extensions;

namespace Peltaren.Custom_Methods.Code_Fix
{
    [ExportCodeFixProvider(LanguageNames.CSharp, Name = nameof(PostbackCodeFix)), Shared]
    public class PostbackCodeFix : CodeFixProvider
    {
        public const string title = nameof(PostbackCodeFix); 

        public sealed override ImmutableArray<string> FixableDiagnosticIds => ImmutableArray.Create("PostBackAnalyzer");

        public sealed override FixAllProvider GetFixAllProvider() => WellKnownFixAllProviders.BatchFixer;
        
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var tree = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            var diagnostic = context.Diagnostics.First();
            // This is the same lookup as in the Lucene fix: the nearest IdentifierNameSyntax at or
            // above the token at the diagnostic start.
            var identifier = tree.FindToken(diagnostic.Location.SourceSpan.Start).Parent.AncestorsAndSelf(true).OfType<IdentifierNameSyntax>().First();

            context.RegisterCodeFix(CodeAction.Create(title, c => PostBack(context.Document, identifier, c), title), diagnostic);
        }

        async Task<Solution> PostBack(Document document, IdentifierNameSyntax declaration, CancellationToken c)
        {
            SyntaxNode root = await document.GetSyntaxRootAsync(c);
            SyntaxToken token = declaration.Identifier;
            string name = token.ValueText;
            SyntaxNode newRoot = root;
            // The comparison is exact and case-sensitive, so isPostBack or any other name skips
            // both branches.
            if (name.Equals("IsPostBack"))
            {
                // The qualified form is matched by its shape, so spacing or a different receiver
                // takes this branch too.
                if((declaration.Parent as MemberAccessExpressionSyntax)?.Name == declaration)
                {
                    var memberAccess = declaration.Parent as MemberAccessExpressionSyntax;
                    var newName = "RequestHelper";
                    // The receiver becomes "RequestHelper", e.g. "Page.IsPostBack" becomes
                    // "RequestHelper.IsPostBack()".
                    IdentifierNameSyntax helperName = SyntaxFactory.IdentifierName(newName);
                    // The parentheses sit inside the identifier text itself, so the printed node
                    // reads as a call without an invocation expression being built.
                    var replacementNode = SyntaxFactory.MemberAccessExpression(SyntaxKind.SimpleMemberAccessExpression, helperName, SyntaxFactory.IdentifierName("IsPostBack()"));
                    // The whole member access is replaced, not only the identifier, so the
                    // receiver disappears.
                    newRoot = root.ReplaceNode(memberAccess, replacementNode);
                }
                else
                {
                    var newName = "RequestHelper";
                    // Since name equals IsPostBack, replacing it within the identifier's text
                    // leaves just RequestHelper for the receiver.
                    IdentifierNameSyntax helperName = SyntaxFactory.IdentifierName(declaration.ToString().Replace(name, newName));
                    var replacementNode = SyntaxFactory.MemberAccessExpression(SyntaxKind.SimpleMemberAccessExpression, helperName, SyntaxFactory.IdentifierName("IsPostBack()"));
                    // Only the identifier node is swapped, so the surrounding expression stays;
                    // for example, "if (!IsPostBack)" becomes "if (!RequestHelper.IsPostBack())".
                    newRoot = root.ReplaceNode(declaration, replacementNode);
                }
            }
            await document.GetSemanticModelAsync(c);
            // The returned solution differs from the original only in this document's syntax root.
            return document.WithSyntaxRoot(newRoot).Project.Solution;
        }
    }
}
