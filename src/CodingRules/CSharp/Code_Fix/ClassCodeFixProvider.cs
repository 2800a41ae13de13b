/*
 * Roslyn code fix for the "ClassStruct" and "ChangeClass" diagnostics. Both register the same
 * action under different titles. The action reads the identifier at the diagnostic's start,
 * recases it, and renames its declared symbol across the whole solution. Names that equal a listed
 * acronym, or that match the token three places earlier when case is ignored, keep their spelling.
 */
using System;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Rename;
using Microsoft.CodeAnalysis.Text;

namespace CodingRules.CSharp.Code_Fix
{
    [Microsoft.CodeAnalysis.CodeFixes.ExportCodeFixProvider("C#", Name = nameof(ClassCodeFixProvider))] [Shared]
    public class ClassCodeFixProvider : CodeFixProvider
    {
        /// <summary>
        /// The same action handles both IDs; only the displayed title differs.
        /// </summary>
        public sealed override ImmutableArray<string> FixableDiagnosticIds { get { return ImmutableArray.Create("ClassStruct", "ChangeClass"); } }

        public sealed override FixAllProvider GetFixAllProvider() 
        {
            // The batch fixer groups actions by equivalence key. Here that key is the title, so a
            // fix-all run applies only actions with that title.
            return WellKnownFixAllProviders.BatchFixer;
        }

        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            // Only the first reported diagnostic is fixed per registration.
            var diagnostic = context.Diagnostics.First();

            var diagnosticSpan = diagnostic.Location.SourceSpan;

            var token = root.FindToken(diagnosticSpan.Start);

            string title;

            if (diagnostic.Id.Equals("ClassStruct"))
            {
                title = "Make upper first letter";
            }
            else
            {
                title = "Change class name";
            }

            // The title also serves as the equivalence key.
            context.RegisterCodeFix(CodeAction.Create(title, c => UpperFirst(context.Document, token, c), title), diagnostic);
        }

        private async Task<Solution> UpperFirst(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            var message = declaration.ValueText;
            // Walks back three tokens, not one, to get the word compared in the check below.
            var preToken = declaration.GetPreviousToken();
            preToken = preToken.GetPreviousToken();
            preToken = preToken.GetPreviousToken();
            var preWord = preToken.ValueText;

            var check1 = message.ToLower();
            var check2 = preWord.ToLower();

            // A match with that earlier word, case ignored, leaves the name unchanged.
            var check3 = !check1.Equals(check2);
            var check4 = !message.Equals("CMS");
            var check5 = !message.Equals("IO");
            var check6 = !message.Equals("UI");
            var check7 = !message.Equals("HTML");
            var check8 = !message.Equals("GUID");
            var check9 = !message.Equals("ID");
            var check10 = !message.Equals("IIS");
            var check11 = !message.Equals("XML");
            var check12 = !message.Equals("CLR");
            var check13 = !message.Equals("URL");

            if (check3 && check4 && check5 && check6 && check7 && check8 && check9 && check10 && check11 && check12 && check13)
            {
                // Any digit or underscore makes this false. For example, "XML2" fails the test and
                // only has its first letter uppercased.
                var allUpper = message.ToCharArray().All(Char.IsUpper);
                var firstUpper = $"{Char.ToUpper(message[0])}{message.Substring(1).ToLower()}";

                // A fully uppercase name is lowered after its first letter, so "FOOBAR" becomes
                // "Foobar". Otherwise only the first letter changes, so "myClass" becomes
                // "MyClass".
                if (allUpper)
                    message = firstUpper;
                else
                {
                    var secondUpper = $"{Char.ToUpper(message[0])}{message.Substring(1)}";
                    message = secondUpper;
                }
            }


            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);
            // The token's parent must be a declaration node for a symbol to be found.
            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);

            var solution = document.Project.Solution;
            // The rename also runs when the name is unchanged, and it updates every reference in
            // the solution.
            solution = await Renamer.RenameSymbolAsync(solution, symbol, message, solution.Workspace.Options, cancellationToken);
            return solution;
        }

    }
}
