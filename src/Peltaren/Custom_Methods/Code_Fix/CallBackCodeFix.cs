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
    [ExportCodeFixProvider("C#", Name = "CallBackCodeFix")]
    [Shared]
    public class CallBackCodeFix : CodeFixProvider
    {
        //Title Declaration

        public const string title = "CallBackCodeFix";

        //Returns Fixable Diagnostic Analyzer Id
        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            // Must match the id reported by the callback analyzer, otherwise no fix is registered.
            get { return ImmutableArray.Create("CallBackAnalyzer"); }
        }

        //Returns WellknownFixAllProvider
        public sealed override FixAllProvider GetFixAllProvider()
        {
            // The batch fixer applies this fix to every matching diagnostic at once, so the
            // rewrite must not depend on the other diagnostics.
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
            var identifier = root.FindToken(diagnostic.Location.SourceSpan.Start).Parent.AncestorsAndSelf(true).OfType<IdentifierNameSyntax>().First();

            //Register Code Fix 
            context.RegisterCodeFix(CodeAction.Create(title, c => Callback(context.Document, identifier, c), title), diagnostic);
        }

        //Method responsible for replacing the IsCallback access with the helper call
        private async Task<Solution> Callback(Document document, IdentifierNameSyntax declaration, CancellationToken c)
        {
            //Process document changes
            var root = await document.GetSyntaxRootAsync(c);

            //Identifier Value Text assign to variable
            var name = declaration.Identifier.ValueText;
            // Starts as the identifier text so it has a value on every path, and is overwritten
            // with the helper name before use.
            var typeName = name;

            //If the identifier refers to IsCallback
            if (name.Contains("IsCallback"))
            {
                //if the identifier is the name of a member access such as Page.IsCallback
                if((declaration.Parent as MemberAccessExpressionSyntax)?.Name == declaration)
                {
                    // Get the Access Expression
                    var memberAccess = declaration.Parent as MemberAccessExpressionSyntax;
                    // Both branches set the same helper name, so "Page.IsCallback" and a bare
                    // "IsCallback" both end up calling "RequestHelper.IsCallback()".
                    typeName = "RequestHelper";
                    // The receiver becomes "RequestHelper", so it is dropped no matter what it held.
                    var helperName = SyntaxFactory
                                            .IdentifierName(typeName);

                    // The parentheses sit inside the identifier text, so the output only reads as
                    // a method call once the tree is printed and parsed again.
                    var replacementNode = SyntaxFactory
                                        .MemberAccessExpression(
                                                                SyntaxKind.SimpleMemberAccessExpression,
                                                                helperName,
                                                                SyntaxFactory.IdentifierName("IsCallback()"));

                    // ReplaceToken
                    root = root.ReplaceNode(memberAccess, replacementNode);
                }
                else 
                {
                    //Get the replacement node
                    typeName = "RequestHelper";
                    // Replacing the identifier's own text with the helper name turns "IsCallback"
                    // into "RequestHelper"; the member access then appends the call.
                    var replacementNode = SyntaxFactory
                                         .IdentifierName(declaration.ToString().Replace(name, typeName));
                    //Get the member access node
                    var memberAccessNode = SyntaxFactory
                                            .MemberAccessExpression(
                                                                    SyntaxKind.SimpleMemberAccessExpression,
                                                                    replacementNode,
                                                                    SyntaxFactory.IdentifierName("IsCallback()"));
                    // ReplaceToken
                    root = root.ReplaceNode(declaration, memberAccessNode);

                }


            }
            //Process semantic changes
            await document.GetSemanticModelAsync(c);
            // Awaiting the semantic model before this line does not affect the result; only the
            // new syntax root is applied.
            return document.WithSyntaxRoot(root).Project.Solution;
        }
    }

}
