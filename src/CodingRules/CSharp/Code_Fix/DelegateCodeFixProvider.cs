/*
 * Offers a code fix for diagnostics with ID "Delegate" that renames the flagged declaration so it
 * starts with a capital and ends in "EventHandler". RegisterCodeFixesAsync captures the token at
 * the first diagnostic's start and registers an action that calls SufixEventHandler. That method
 * computes the new name and resolves the declared symbol from the token's parent node. It then
 * renames the symbol throughout the solution with Roslyn's Renamer.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.CodeFixes;
using System;
using System.Threading;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using System.Composition;
using Microsoft.CodeAnalysis.Rename;
using System.Linq;

namespace CodingRules.CSharp.Code_Fix
{
    [ExportCodeFixProvider("C#", Name = "DelegateCodeFixProvider"), Shared]
    public class DelegateCodeFixProvider : CodeFixProvider
    {
        private const string title = "Use sufix 'EventHandler'";

        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            get { return ImmutableArray.Create("Delegate"); }
        }

        public sealed override FixAllProvider GetFixAllProvider()
        {
            return WellKnownFixAllProviders.BatchFixer;
        }

        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic is used; the token found at its start is captured by the
            // lambda and renamed only when the action runs.
            var diagnostic = context.Diagnostics.First();
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start);
            context.RegisterCodeFix(
                CodeAction.Create(
                    title: title,
                    createChangedSolution: c => SufixEventHandler(context.Document, token, c), //the CodeFix to call
                    equivalenceKey: title), 
                diagnostic);
        }

        private async Task<Solution> SufixEventHandler(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            var original = declaration.ValueText;
            var final = "";
            // An all-capital name is first put into title case, so "CLICK" gives
            // "ClickEventHandler".
            if (original.ToCharArray().All(char.IsUpper))
            {
                char upperFirst = Char.ToUpper(original[0]);
                var capitalized = upperFirst.ToString() + original.Substring(1).ToLower();
                final = String.Format("{0}EventHandler", capitalized);
            }
            else if(original.EndsWith("Delegate"))
            {
                // Subtracting 9 removes the 8-character "Delegate" suffix and the first character,
                // so Substring(1, index) keeps the text in between: "clickDelegate" (length 13)
                // gives 4, "lick", and then "ClickEventHandler".
                int index = original.Length - 9;
                char upperFirst = Char.ToUpper(original[0]);
                final = String.Format("{0}EventHandler", upperFirst.ToString() + original.Substring(1, index));
            }
            else
            {
               char upperFirst = Char.ToUpper(original[0]);
               // Any other name keeps its body and gains the suffix, so "click" becomes
               // "ClickEventHandler".
               final = String.Format("{0}EventHandler", upperFirst.ToString() + original.Substring(1));
            }

            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);
            // The identifier token's parent is the declaring node, from which the semantic model
            // gets the symbol to rename.
            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);
            var originalSolution = document.Project.Solution;

            //here we do the actual renaming
            var solution = await Microsoft.CodeAnalysis.Rename.Renamer.RenameSymbolAsync(originalSolution, symbol, final, originalSolution.Workspace.Options, cancellationToken);

            //and now we return the solution - symbol renamed in the entire solution.
            return solution;
        }
    }

}
