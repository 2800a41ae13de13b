/*
 * Offers a code fix for diagnostics with ID "Constant" that renames the flagged declaration to
 * upper-case, underscore-separated form across the whole solution. RegisterCodeFixesAsync finds
 * the token at the start of the first diagnostic's span and registers an action that later passes
 * it to MakeUpper. MakeUpper resolves the declared symbol and builds the new name, using
 * MatchUpper when the name contains capitals. It then hands the name to Roslyn's Renamer, which
 * updates the declaration and its references.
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
using System.Text.RegularExpressions;

namespace CodingRules.CSharp.Code_Fix
{
    [ExportCodeFixProvider("C#", Name = "ConstCodeFixProvider"), Shared]
    public class ConstCodeFixProvider : CodeFixProvider
    {
        /// <summary>
        /// Serves as both the action's visible title and its equivalence key, so fix-all groups
        /// these actions by this text.
        /// </summary>
        private const string title = "Make uppercase for constant";

        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            get { return ImmutableArray.Create("Constant"); }
        }

        public sealed override FixAllProvider GetFixAllProvider()
        {
            // The batch fixer applies this fix to every matching diagnostic in the chosen scope in
            // one pass.
            return WellKnownFixAllProviders.BatchFixer;
        }

        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic is handled, and the token is looked up at its start, so
            // the diagnostic must begin on the identifier being renamed.
            var diagnostic = context.Diagnostics.First();
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start);
            context.RegisterCodeFix(
                CodeAction.Create(
                    title: title,
                    createChangedSolution: c => MakeUpper(context.Document, token, c), //the CodeFix to call
                    equivalenceKey: title), 
                diagnostic);
        }

        //our string-handling function
        private string MatchUpper(string retezec)
        {
            // Splits a camel-case name before each ASCII capital and upper-cases each piece,
            // joined by underscores; pamet holds the start of the current segment and pamet2 the
            // capital that ends it, and 0 in both means no split has been made yet.
            int pamet = 0;
            int pamet2 = 0;
            string str = "";
            var match = Regex.Match(retezec, "[A-Z]");

            // The loop index is reassigned inside the body to jump from split to split, and is set
            // to the length once no capital remains; "maxValueLimit" splits at 3 and 8, giving
            // "MAX_", "VALUE_", "LIMIT".
            for (int i = 0; i < retezec.Length; i++)
            {
                if (match.Success)
                {
                    if (pamet == 0)
                    {
                        pamet = match.Index;
                        str = str+retezec.Substring(0, pamet).ToUpper()+"_";
                        match = match.NextMatch();
                        // After the loop increment, i equals pamet, so pamet2 - i in the next
                        // branch is exactly the segment length.
                        i = pamet - 1;
                    }
                    else if (pamet > 0)
                    {
                        pamet2 = match.Index;
                        str = str+retezec.Substring(pamet, pamet2-i).ToUpper()+"_";
                        match = match.NextMatch();
                        pamet = pamet2;
                        i = pamet2 - 1;
                    }
                }
                else
                {
                    // With no further capital, the tail from the last split point is appended, or
                    // the whole string if no capital was ever found.
                    if (pamet2 == 0)
                    {
                        str = str+retezec.Substring(pamet).ToUpper();
                        i = retezec.Length;
                    }
                    else
                    {
                        str = str+retezec.Substring(pamet2).ToUpper();
                        i = retezec.Length;
                    }
                }

            }

            return str;
        }

        private async Task<Solution> MakeUpper(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            var stara = declaration.ValueText;
            //this is how we find the symbol by the SyntaxToken
            var symbol = (await document.GetSemanticModelAsync(cancellationToken)).GetDeclaredSymbol(declaration.Parent, cancellationToken);
            var puvodni = document.Project.Solution;
            Solution solution;

            // A name with any capital is treated as camel case; lowering its first character keeps
            // the regex from splitting at index 0, so "MaxValue" becomes "maxValue" and then
            // "MAX_VALUE".
            if(stara.ToCharArray().Any(char.IsUpper)) //if we find upper
            {
                char lowerFirst = Char.ToLower(stara[0]);
                var nova = lowerFirst.ToString() + stara.Substring(1);
                var pomocna = MatchUpper(nova); //send to our function
                solution = await Microsoft.CodeAnalysis.Rename.Renamer.RenameSymbolAsync(puvodni, symbol, pomocna, puvodni.Workspace.Options, cancellationToken);
            }
            else
            {
                // Without capitals the name is just upper-cased, so "max" becomes "MAX".
                var nova = stara.ToUpper();
                //here we do the actual renaming
                solution = await Microsoft.CodeAnalysis.Rename.Renamer.RenameSymbolAsync(puvodni, symbol, nova, puvodni.Workspace.Options, cancellationToken);
            }

            //and now we return the solution - renamed symbol in the entire solution.
            return solution;
        }
    }

}
