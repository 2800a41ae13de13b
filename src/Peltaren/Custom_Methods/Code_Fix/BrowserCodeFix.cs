namespace Peltaren.Custom_Methods.Code_Fix
{
    using System.Collections.Immutable;
    using System.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CodeActions;
    using Microsoft.CodeAnalysis.CodeFixes;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.Editing;
    using System;


    //Importing Required Namespaces
    
    //Custom Code Fix Class extends CodeFixProvider class
    [ExportCodeFixProvider("C#", Name = "BrowserCodeFix")]
    [Shared]
    public class BrowserCodeFix : CodeFixProvider
    {
        //Title Declaration

        public const string title = "BrowserCodeFix";

        //Returns Fixable Diagnostic Analyzer Id
        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            // Must match the diagnostic id reported by the browser analyzer exactly, or this fix
            // is never offered.
            get { return ImmutableArray.Create("BrowserAnalyzer"); }
        }

        //Returns WellknownFixAllProvider
        public sealed override FixAllProvider GetFixAllProvider()
        {
            return WellKnownFixAllProviders.BatchFixer;
        }


        //Code Fix to perform corrective action against the diagnostics produced by the Analyzer based on given context 
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            //get the syntax root of the document
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            //Declare root diagnostics
            var diagnostic = context.Diagnostics.First();

            //get the identifier node and store in token variable
            var identifier = root.FindToken(diagnostic.Location.SourceSpan.Start).Parent.AncestorsAndSelf(true).OfType<IdentifierNameSyntax>().Last();

            //Register Code Fix 
            context.RegisterCodeFix(CodeAction.Create(title, c => Browser(context.Document, identifier, c), title), diagnostic);
        }

        //Method responsible for replacing the Browser access with the helper call
        private async Task<Solution> Browser(Document document, IdentifierNameSyntax declaration, CancellationToken c)
        {
            //Process document changes
            var root = await document.GetSyntaxRootAsync(c);

            //Identifier Text assign to variable
            var name = declaration.Identifier.ValueText;


            // Only an identifier spelled exactly "Browser" is rewritten; any other identifier
            // leaves the root unchanged, so the returned solution matches the original document.
            if (name.Equals("Browser"))
            {
                // Get the Access Expression
                var memberAccessNode = declaration.Parent as MemberAccessExpressionSyntax;
                name = "BrowserHelper";
                // The parentheses are part of the identifier text rather than a real invocation,
                // so the new node prints as a call but is parsed as an identifier until the
                // document is reparsed.
                SimpleNameSyntax simpleName = SyntaxFactory.IdentifierName("GetBrowser()");
                // The identifier becomes "BrowserHelper", so "Request.Browser" becomes
                // "BrowserHelper.GetBrowser()".
                IdentifierNameSyntax replacementNode = SyntaxFactory.IdentifierName(name);
                   
                   
                // The new access replaces the entire parent expression, so any qualifier in front
                // of "Browser" is dropped along with it.
                MemberAccessExpressionSyntax newNode = SyntaxFactory.MemberAccessExpression(
                                                            SyntaxKind.SimpleMemberAccessExpression,
                    replacementNode,
                    simpleName);

                // ReplaceToken
                root = root.ReplaceNode(memberAccessNode, newNode);

            }
            //Process semantic changes
            await document.GetSemanticModelAsync(c);
            // The root comes from the document passed in, so the change applies to that document
            // only and other documents in the solution are untouched.
            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }

}
