/*
 * Offers a code fix for diagnostics with ID "Enumeration" that renames the flagged declaration so
 * its name ends in "Enum". RegisterCodeFixesAsync takes the token at the start of the first
 * diagnostic's span and registers one action bound to it. When the action runs, SufixEnum builds
 * the new name and asks Roslyn's Renamer to rename the declared symbol across the whole solution,
 * so references change with the declaration.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.Rename;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CodingRules.CSharp.Code_Fix
{
    [ExportCodeFixProvider("C#", Name = "EnumCodeFixProvider"), Shared]
    public class EnumCodeFixProvider : CodeFixProvider
    {
        #region Attribute
        private const string title = "Use sufix 'Enum'";
        #endregion

        #region ID of Sniffer
        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            get
            {
                return ImmutableArray.Create("Enumeration");
            }
        }
        #endregion

        #region Fix all provider
        public sealed override FixAllProvider GetFixAllProvider()
        {
            // The batch fixer computes each diagnostic's fix and merges the results into a single
            // change for fix-all.
            return WellKnownFixAllProviders.BatchFixer;
        }
        #endregion

        #region Create cofix auto
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            var diagnosticSpan = context.Diagnostics.First().Location.SourceSpan;

            var token = root.FindToken(diagnosticSpan.Start);

            // The title doubles as the equivalence key, which lets fix-all group these actions
            // together.
            context.RegisterCodeFix(CodeAction.Create(title, c => SufixEnum(context.Document, token, c), title), context.Diagnostics.First());

        }
        #endregion

        #region Processing method add sufix to declaration Enum    
        private async Task<Solution> SufixEnum(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            var name = declaration.ValueText;
            string value;
            // An all-capitals name is reduced to a capital followed by lower case, so "STATUS"
            // becomes "StatusEnum". "STATUS_CODE" fails this test because '_' is not upper case,
            // so it becomes "STATUS_CODEEnum".
            if (name.ToCharArray().All(char.IsUpper))
            {
                value = char.ToUpper(name[0]) + name.Substring(1).ToLower();
                name = $"{value}Enum";
            }
            else
            {
                name = $"{char.ToUpper(name[0]) + name.Substring(1)}Enum";
            }

            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);
            // The token's parent is the node that declares it, which yields the symbol to rename.
            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);

            var originalSolution = document.Project.Solution;
            var optionSet = originalSolution.Workspace.Options;
            var newSolution = await Renamer.RenameSymbolAsync(originalSolution, symbol, name, optionSet, cancellationToken);

            return newSolution;

        }
        #endregion
    }
}
