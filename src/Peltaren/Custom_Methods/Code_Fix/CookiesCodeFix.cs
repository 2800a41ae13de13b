/*
 * Supplies a Roslyn code fix for CookiesAnalyzer diagnostics that routes cookie access through
 * CookieHelper. RegisterCodeFixesAsync finds the innermost member access at the diagnostic's start
 * and registers one action keyed by the shared title. Running that action calls Cookie, which
 * inspects the node's text. It swaps Request.Cookies for CookieHelper.RequestCookies, or
 * Response.Cookies for CookieHelper.ResponseCookies. Surrounding syntax such as an indexer or a
 * trailing .Value stays as it was, and unmatched text leaves the solution unchanged.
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

            var diagnostic = context.Diagnostics.First();
            // First takes the innermost member access containing the token. In
            // Request.Cookies["id"].Value the walk meets Request.Cookies before the outer .Value
            // access, so only the cookie collection is rewritten. First throws if no member access
            // encloses the token.
            var memberAccess = root.FindToken(diagnostic.Location.SourceSpan.Start)
            .Parent.AncestorsAndSelf()
            .OfType<MemberAccessExpressionSyntax>()
            .First();

            context.RegisterCodeFix(CodeAction.Create(title, c => Cookie(context.Document, memberAccess, c), title), diagnostic);
        }

        async private Task<Solution> Cookie(Document document, MemberAccessExpressionSyntax declaration, CancellationToken c) {
            var root = await document.GetSyntaxRootAsync(c);

            string declarationText = declaration.ToString();

            string typeName = declarationText;
            string memberName = "";
            // Request is tested before Response, so text containing both takes this branch.
            // Because matching is textual, a longer receiver such as
            // HttpContext.Current.Request.Cookies is replaced whole.
            if(declarationText.Contains("Request.Cookies")) {
                typeName = "CookieHelper";
                memberName = "RequestCookies";
                // The receiver becomes "CookieHelper"; with the indexer outside the node,
                // Request.Cookies["id"] turns into CookieHelper.RequestCookies["id"].
                ExpressionSyntax helperName = SyntaxFactory.IdentifierName(typeName);
                SimpleNameSyntax cookiesName = SyntaxFactory.IdentifierName(memberName);
                MemberAccessExpressionSyntax replacementNode = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, helperName, cookiesName);
                root = root.ReplaceNode(declaration, replacementNode);
            }else if(declarationText.Contains("Response.Cookies")) {
                typeName = "CookieHelper";
                memberName = "ResponseCookies";
                ExpressionSyntax helperName = SyntaxFactory.IdentifierName(typeName);
                SimpleNameSyntax cookiesName = SyntaxFactory.IdentifierName(memberName);
                MemberAccessExpressionSyntax replacementNode = SyntaxFactory.MemberAccessExpression(Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression, helperName, cookiesName);
                root = root.ReplaceNode(declaration, replacementNode);
            }
            await document.GetSemanticModelAsync(c);

            // Without a match, root is still the original tree and the returned solution is
            // unchanged.
            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }
}
