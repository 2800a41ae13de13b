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
    public class CookiesCodeFix : CodeFixProvider {
        public const string title = "CookiesCodeFix";

        public sealed override ImmutableArray<string> FixableDiagnosticIds {
            get { return ImmutableArray.Create("CookiesAnalyzer"); }
        }

        public sealed override FixAllProvider GetFixAllProvider() {
            return WellKnownFixAllProviders.BatchFixer;
        }

        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context) {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic is handled; the batch fixer gathers one fix per
            // diagnostic.
            var diagnostic = context.Diagnostics.First();
            // First() takes the innermost member access around the diagnostic start, so in
            // Request.Cookies["id"].Value only Request.Cookies is replaced.
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start)
            .Parent.AncestorsAndSelf()
            .OfType<MemberAccessExpressionSyntax>()
            .First();

            // The title doubles as equivalence key, which lets fix-all group these actions.
            context.RegisterCodeFix(CodeAction.Create(title, c => Cookie(context.Document, token, c), title), diagnostic);
        }

        async private Task<Solution> Cookie(Document document, MemberAccessExpressionSyntax declaration, CancellationToken c) {
            var root = await document.GetSyntaxRootAsync(c);

            string Decl = declaration.ToString();

            string newString0 = Decl;
            // Stays empty unless a branch matches; when neither text is found the root is left as
            // it was.
            string newString1 = "";
            // Request is tested before Response, so text containing both is mapped to
            // RequestCookies only.
            if(Decl.Contains("Request.Cookies")) {
                newString0 = "CookieHelper";
                newString1 = "RequestCookies";
                // The whole matched text becomes "CookieHelper"; with the indexer outside the
                // node, Request.Cookies["id"] turns into CookieHelper.RequestCookies["id"].
                ExpressionSyntax Syntax3 = SyntaxFactory.IdentifierName(declaration.ToString().Replace(declaration.ToString(), newString0));
                SimpleNameSyntax Syntax4 = SyntaxFactory.IdentifierName(newString1);
                MemberAccessExpressionSyntax Syntax5 = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, Syntax3, Syntax4);
                root = root.ReplaceNode(declaration, Syntax5);
            }else if(Decl.Contains("Response.Cookies")) {
                newString0 = "CookieHelper";
                newString1 = "ResponseCookies";
                ExpressionSyntax Syntax3 = SyntaxFactory.IdentifierName(declaration.ToString().Replace(declaration.ToString(), newString0));
                SimpleNameSyntax Syntax4 = SyntaxFactory.IdentifierName(newString1);
                MemberAccessExpressionSyntax Syntax5 = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, Syntax3, Syntax4);
                root = root.ReplaceNode(declaration, Syntax5);
            }
            var semanticModel = await document.GetSemanticModelAsync(c);

            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }
}
