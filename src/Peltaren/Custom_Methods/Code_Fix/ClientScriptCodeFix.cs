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

            // Only the first diagnostic is handled; the batch fixer gathers one fix per
            // diagnostic.
            var diagnostic = context.Diagnostics.First();

            // Last() takes the outermost member access around the diagnostic start, so a chain
            // like this.Page.ClientScript.RegisterStartupScript is replaced as a whole, not just
            // its inner part.
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start)
            .Parent.AncestorsAndSelf()
            .OfType<MemberAccessExpressionSyntax>()
            .Last();

            // The title doubles as equivalence key, which lets fix-all group these actions.
            context.RegisterCodeFix(CodeAction.Create(title, c => Client(context.Document, token, c), title), diagnostic);
        }

        async private Task<Solution> Client(Document document, MemberAccessExpressionSyntax declaration, CancellationToken c) {
            var root = await document.GetSyntaxRootAsync(c);

            string Decl = declaration.ToString();
            string newString = Decl;
            // Matching is on source text, so spacing or aliasing that changes the text skips the
            // rewrite and the solution comes back unchanged.
            if (Decl.Contains("ClientScript.RegisterArrayDeclaration") || Decl.Contains("ClientScript.RegisterClientScriptBlock") ||
                Decl.Contains("ClientScript.RegisterClientScriptInclude") || Decl.Contains("ClientScript.RegisterStartupScript")) {

                newString = "ScriptHelper";
                // Replacing the whole text with newString leaves just "ScriptHelper", so every
                // receiver before the method name is dropped.
                ExpressionSyntax Syntax0 = SyntaxFactory.IdentifierName(declaration.ToString().Replace(declaration.ToString(), newString));
                // Only the method name is kept; the argument list is outside the replaced node and
                // stays as written.
                SimpleNameSyntax Syntax1 = SyntaxFactory.IdentifierName(declaration.Name.ToString());
                MemberAccessExpressionSyntax Syntax2 = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, Syntax0, Syntax1);

                root = root.ReplaceNode(declaration, Syntax2);

            }
            var semanticModel = await document.GetSemanticModelAsync(c);

            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }
}
