/*
 * Supplies a Roslyn code fix for ClientScriptAnalyzer diagnostics that sends a ClientScript call
 * through ScriptHelper. RegisterCodeFixesAsync finds the outermost member access at the
 * diagnostic's start and registers one action. Running that action calls Client, which checks the
 * node's text for one of four Register method names and replaces the node with
 * ScriptHelper.<method>. The argument list stays as it was, and any other text leaves the solution
 * unchanged.
 */
namespace Peltaren.Custom_Methods.Code_Fix {
    using System;
    using System.Collections.Immutable;
    using System.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CodeFixes;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.CodeActions;
    using Microsoft.CodeAnalysis.FindSymbols;

    [ExportCodeFixProvider("C#", Name = title)]
    [Shared]
    public class ClientScriptCodeFix : CodeFixProvider {
        public const string title = "ClientScriptCodeFix";

        public sealed override ImmutableArray<string> FixableDiagnosticIds {
            get { return ImmutableArray.Create("ClientScriptAnalyzer"); }
        }

        public sealed override FixAllProvider GetFixAllProvider() {
            return WellKnownFixAllProviders.BatchFixer;
        }

        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context) {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic in the context gets an action.
            var diagnostic = context.Diagnostics.First();

            // AncestorsAndSelf walks outward from the token, so Last picks the outermost member
            // access. For Page.ClientScript.RegisterStartupScript(...) that is the whole
            // Page.ClientScript.RegisterStartupScript node, not Page.ClientScript. Last throws if
            // no member access encloses the token.
            var memberAccess = root.FindToken(diagnostic.Location.SourceSpan.Start)
            .Parent.AncestorsAndSelf()
            .OfType<MemberAccessExpressionSyntax>()
            .Last();

            context.RegisterCodeFix(CodeAction.Create(title, c => Client(context.Document, memberAccess, c), title), diagnostic);
        }

        async private Task<Solution> Client(Document document, MemberAccessExpressionSyntax declaration, CancellationToken c) {
            var root = await document.GetSyntaxRootAsync(c);

            string declarationText = declaration.ToString();
            string newString = declarationText;
            // Matching is on source text, so any receiver chain ending in ClientScript and one of
            // these names qualifies, e.g. this.Page.ClientScript.RegisterClientScriptBlock.
            if (declarationText.Contains("ClientScript.RegisterArrayDeclaration") || declarationText.Contains("ClientScript.RegisterClientScriptBlock") ||
                declarationText.Contains("ClientScript.RegisterClientScriptInclude") || declarationText.Contains("ClientScript.RegisterStartupScript")) {

                newString = "ScriptHelper";
                // The whole receiver becomes "ScriptHelper", so every receiver before the method
                // name is dropped.
                ExpressionSyntax helperName = SyntaxFactory.IdentifierName(newString);
                SimpleNameSyntax methodName = SyntaxFactory.IdentifierName(declaration.Name.ToString());
                MemberAccessExpressionSyntax replacementNode = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, helperName, methodName);

                root = root.ReplaceNode(declaration, replacementNode);

            }
            await document.GetSemanticModelAsync(c);

            // When nothing matched, root is still the original tree, so the returned solution
            // carries no change.
            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }
}
