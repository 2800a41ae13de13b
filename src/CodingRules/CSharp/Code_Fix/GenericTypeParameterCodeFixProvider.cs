/*
 * Provides a code fix for "GenericTypeParameter" diagnostics that renames a generic type parameter
 * to start with 'T'. The fix is registered against the token at the start of the first
 * diagnostic's span. PrependT then derives the new name and renames the symbol solution-wide
 * through Roslyn's Renamer, which also updates the places the parameter is used.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.Rename;
using System;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CodingRules.CSharp.Code_Fix
{
    [ExportCodeFixProvider("C#", Name = "GenericTypeParameterCodeFixProvider"), Shared]
    public class GenericTypeParameterCodeFixProvider : CodeFixProvider
    {
        #region Attribute
        private const string title = "Use prefix 'T'";
        #endregion

        #region ID of Sniffer
        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            get
            {
                return ImmutableArray.Create("GenericTypeParameter");
            }
        }
        #endregion

        #region Fix all provider
        public sealed override FixAllProvider GetFixAllProvider()
        {
            // Fix-all runs through the standard batch fixer, which merges every individual fix
            // into one solution change.
            return WellKnownFixAllProviders.BatchFixer;
        }
        #endregion

        #region Create cofix auto
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            var diagnosticSpan = context.Diagnostics.First().Location.SourceSpan;

            var token = root.FindToken(diagnosticSpan.Start);

            // Passing the title as the equivalence key lets fix-all treat all of these actions as
            // the same kind.
            context.RegisterCodeFix(CodeAction.Create(title, c => PrependT(context.Document, token, c), title), context.Diagnostics.First());

        }
        #endregion

        #region Processing method add prefix T to generic type parameter
        private async Task<Solution> PrependT(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            var name = declaration.ValueText;
            string value;
            // Only names made entirely of capitals are lower-cased after their first letter. For
            // example, "KEY" becomes "TKey", "value" becomes "TValue", and a lone "T" becomes
            // "TT".
            if (name.ToCharArray().All(char.IsUpper))
            {
                value = char.ToUpper(name[0]) + name.Substring(1).ToLower();
                name = $"T{value}";
            }
            else
            {
                name = $"T{char.ToUpper(name[0]) + name.Substring(1)}";
            }

            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);
            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);

            var originalSolution = document.Project.Solution;
            var optionSet = originalSolution.Workspace.Options;
            // Renaming yields a new immutable Solution, and the document's own solution stays
            // unchanged.
            var newSolution = await Renamer.RenameSymbolAsync(originalSolution, symbol, name, optionSet, cancellationToken);

            return newSolution;

        }
        #endregion
    }
}
