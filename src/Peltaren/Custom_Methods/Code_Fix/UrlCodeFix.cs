using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.Text;
using System;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.Formatting;
using Microsoft.CodeAnalysis.CodeActions;

namespace Peltaren.Custom_Methods.Code_Fix
{
    /// <summary>
    /// A code fix provider that rewrites a member access on "Request.URL"
    /// into a member access on "RequestContext".
    /// </summary>
    [ExportCodeFixProvider(LanguageNames.CSharp, Name = nameof(Peltaren.Custom_Methods.Code_Fix.UrlCodeFix)), Shared]
    public class UrlCodeFix : CodeFixProvider
    {
        /// <summary>
        /// Title also serves as the equivalence key, so fix-all groups every instance of this fix
        /// together.
        /// </summary>
        public const string Title = nameof(Peltaren.Custom_Methods.Code_Fix.UrlCodeFix);
        // Return the Diagnostic Id from the UrlAnalyzer.
        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            // This must equal the id the analyzer reports, or the fix is never offered.
            get { return ImmutableArray.Create("UrlAnalyzer"); }
        }

        // Batching code fixes is allowed.
        public sealed override FixAllProvider GetFixAllProvider()
        {
            return WellKnownFixAllProviders.BatchFixer;
        }

        /// <summary>
        /// Registers the code fixes based on what was reported from UrlAnalyzer.
        /// </summary>
        /// <param name="context">The code fix context.</param>
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {

            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            // Only the first diagnostic in the context gets a fix registered.
            var diagnostic = context.Diagnostics.First();
           // Takes the innermost member access that encloses the start of the reported span.
           // First() throws if no member access encloses that token.
           var memberAccess = root.FindToken(diagnostic.Location.SourceSpan.Start).Parent.AncestorsAndSelf(true).OfType<MemberAccessExpressionSyntax>().First();
            context.RegisterCodeFix(
                CodeAction.Create(title: Title,
                createChangedSolution: c => Url(context.Document, memberAccess, c),
                equivalenceKey: Title),
                diagnostic);
        }


        /// <summary>
        /// Replaces the "Request.URL" member access with a "RequestContext" member access.
        /// </summary>
        /// <param name="document">The document the diagnostic and code fix are in.</param>
        /// <param name="declaration">The member access that triggered the diagnostic.</param>
        /// <param name="c">A cancellation token.</param>
        /// <returns>The solution with the updated document.</returns>
        private async Task<Solution> Url(Document document, MemberAccessExpressionSyntax declaration, CancellationToken c)
        {
            // Get access to the syntax tree root.
            var root = await document.GetSyntaxRootAsync(c);
            var accessText = declaration.ToString();
            var replacementString = accessText;
            SyntaxNode newRoot = root;
            
            // This is a plain text test on the whole access expression. When it fails, the
            // document is returned with its root unchanged.
            if (accessText.Contains("Request.URL"))
            { 
                replacementString = "RequestContext";
                // Everything left of the final name is dropped. For example, "Request.URL.Host"
                // becomes "RequestContext.Host", and "Request.URL" becomes "RequestContext.URL".
                var newMemberAccessExpression = SyntaxFactory.MemberAccessExpression(
                    SyntaxKind.SimpleMemberAccessExpression,
                    SyntaxFactory.IdentifierName(replacementString),
                    SyntaxFactory.IdentifierName(declaration.Name.ToString())
                    );
                // The declaration node comes from the same root, because both are fetched from
                // this document. That lets ReplaceNode locate it.
                newRoot = root.ReplaceNode(declaration, newMemberAccessExpression);

            }

            await document.GetSemanticModelAsync(c);
            
            // Return the new solution
            return document.WithSyntaxRoot(newRoot).Project.Solution;
        }
        

    }
}
