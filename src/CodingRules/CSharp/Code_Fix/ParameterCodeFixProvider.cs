/*
 * Renames the identifier a diagnostic points at to a camel-case spelling, across the whole
 * solution. RegisterCodeFixesAsync takes the token at the start of the first diagnostic's span and
 * registers one code action. When that action runs, MakeLower works out the new name and passes
 * the symbol declared by the token's parent node to Renamer, so references change along with the
 * declaration. Known compound words get a fixed spelling; other names are lower-cased entirely
 * when every character is upper case, and otherwise only their first letter is lowered.
 */
using System;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Rename;
using Microsoft.CodeAnalysis.Text;

namespace CodingRules.CSharp.Code_Fix
{
    /// <summary>
    /// Shared makes MEF hand out one instance, so the provider keeps no per-fix state in fields.
    /// </summary>
    [ExportCodeFixProvider("C#", Name = "ParameterCodeFixProvider"), Shared]
    public class ParameterCodeFixProvider : CodeFixProvider
    {
        private const string title = "For parameter/variable use camel casing convention";

        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            // Only diagnostics with these two ids reach RegisterCodeFixesAsync, and both get the
            // same rename.
            get { return ImmutableArray.Create("Parameter", "ParameterCompoundWords"); }
        }

        public sealed override FixAllProvider GetFixAllProvider()
        {
            // BatchFixer is what lets Fix All collect these renames over a document, project or
            // solution.
            return WellKnownFixAllProviders.BatchFixer;
        }
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic in the context gets an action.
            var diagnostic = context.Diagnostics.First();

            // The diagnostic's span must begin on the identifier, because MakeLower uses this
            // token's Parent as the declaration to rename.
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start);


            
            context.RegisterCodeFix(
                CodeAction.Create(title, c => MakeLower(context.Document, token, c), title),
                diagnostic);
        }
        
        private async Task<Solution> MakeLower(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            // ValueText is the name without any verbatim @ prefix, so "@Id" is matched as "Id".
            var text = declaration.ValueText;
            string updateName = "";
            // Matching is exact and case-sensitive, and each listed spelling maps to one
            // camel-case form: "ID" becomes "id" and "Indices" becomes "indexes".
            switch(text)
            {
                case ("CallBack"):
                case ("Callback"):
                    updateName = "callback";
                    break;
                case ("Cancelled"):
                case ("Canceled"):
                    updateName = "canceled";
                    break;
                case ("Email"):
                case ("EMail"):
                    updateName = "email";
                    break;
                case ("Endpoint"):
                case ("EndPoint"):
                    updateName = "endpoint";
                    break;
                case ("FileName"):
                case ("Filename"):
                    updateName = "fileName";
                    break;
                case ("HashTable"):
                case ("Hashtable"):
                    updateName = "hashtable";
                    break;
                case ("Id"):
                case ("ID"):
                    updateName = "id";
                    break;
                case ("Indexes"):
                case ("Indices"):
                    updateName = "indexes";
                    break;
                case ("LogOff"):
                case ("LogOut"):
                    updateName = "logOff";
                    break;
                case ("LogOn"):
                case ("LogIn"):
                    updateName = "logOn";
                    break;
                case ("Metadata"):
                case ("metaData"):
                case ("MetaData"):
                    updateName = "metadata";
                    break;
                case ("Namespace"):
                case ("NameSpace"):
                    updateName = "namespace";
                    break;
                case ("Placeholder"):
                case ("PlaceHolder"):
                    updateName = "placeholder";
                    break;
                case("SignIn"):
                case("SignOn"):
                    updateName = "signIn";
                    break;
                case("SignOut"):
                case("SignOff"):
                    updateName = "signOut";
                    break;
                case("UserName"):
                case("Username"):
                    updateName = "userName";
                    break;
                case("WhiteSpace"):
                case("Whitespace"):
                    updateName = "whiteSpace";
                    break;
                case("Writable"):
                case("Writeable"):
                    updateName = "writable";
                    break;




            }

            


            // An empty name means no case in the switch matched, so the general rule applies.
            if (updateName == "")
            {
                // This is true only when every character is an upper-case letter, so "URL" becomes
                // "url", while "URL2" fails the test because a digit is not upper case, and
                // becomes "uRL2".
                var isUppercase = text.ToCharArray().All(char.IsUpper);
                if (isUppercase)
                {
                    updateName = text.ToLower();
                }
                else 
                {
                    // Only the first character is lowered, so "MaxCount" becomes "maxCount" and an
                    // already camel-case name comes out unchanged.
                    char lCaseFirst = char.ToLower(text[0]);
                    string sufix = text.Substring(1);
                    updateName = string.Format("{0}{1}", lCaseFirst, sufix);

                }

                
            }

            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);

            // The token's parent node is the declaration itself, so this returns the declared
            // symbol rather than a referenced one.
            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);


            var oldSolution = document.Project.Solution;


            var optionSet = oldSolution.Workspace.Options;
            // Renaming the symbol, not just the token, updates the declaration and all references
            // in the solution, and the returned solution is what the code action applies.
            var changedSolution = await Renamer.RenameSymbolAsync(document.Project.Solution, symbol, updateName, optionSet, cancellationToken);

            return changedSolution;
        }
    }
}
