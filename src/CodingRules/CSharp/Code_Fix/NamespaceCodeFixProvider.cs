/*
 * Offers a quick fix for "Namespace" diagnostics that renames the flagged name so it starts with
 * an upper-case letter. RegisterCodeFixesAsync finds the reported token and registers an action.
 * When the action runs, UpperFirst resolves that token's symbol and renames it through the whole
 * solution.
 */
namespace CodingRules.CSharp.Code_Fix
{
	using System;
	using System.Collections.Immutable;
	using System.Composition;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;

	using Microsoft.CodeAnalysis;
	using Microsoft.CodeAnalysis.CodeActions;
	using Microsoft.CodeAnalysis.CodeFixes;
	using Microsoft.CodeAnalysis.CSharp;
	using Microsoft.CodeAnalysis.CSharp.Formatting;
	using Microsoft.CodeAnalysis.CSharp.Syntax;
	using Microsoft.CodeAnalysis.Rename;

	[ExportCodeFixProvider("C#", Name = nameof(NamespaceCodeFixProvider)), Shared]
	public class NamespaceCodeFixProvider : CodeFixProvider
	{
		private const string title = "Make upper first letter";

		public sealed override ImmutableArray<string> FixableDiagnosticIds
		{
			get
			{
				return ImmutableArray.Create<string>("Namespace");
			}
		}

		public sealed override FixAllProvider GetFixAllProvider()
		{
			// The batch fixer lets one "fix all" apply this same rename to every matching
			// diagnostic in a document, project or solution.
			return WellKnownFixAllProviders.BatchFixer;
		}

		public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
		{
			var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

			// Only the first diagnostic in the context gets a fix, because the action is built
			// around the single token at its location.
			var diagnostic = context.Diagnostics.First();
			var diagnosticSpan = diagnostic.Location.SourceSpan;

		    // The token at the start of the reported span is captured now and used later when the
		    // action runs.
		    var token = root.FindToken(diagnosticSpan.Start);

			context.RegisterCodeFix(
			CodeAction.Create(
			title: title,
			createChangedSolution: c => UpperFirst(context.Document, token, c),
			equivalenceKey: title),
			diagnostic);
		}

		private async Task<Solution> UpperFirst(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
		{
			// The name must not be empty, because name[0] below would throw.
			var name = declaration.ValueText;
			// Upper-cases the first letter and keeps the rest, so "myCompany" becomes "MyCompany".
			var newName = char.ToUpper(name[0]) + name.Substring(1);
            
		    var sem = await document.GetSemanticModelAsync(cancellationToken);
		    // The symbol is resolved from the token's parent node, so the rename reaches the
		    // symbol behind the name and not just the text.
		    var symbol = sem.GetSymbolInfo(declaration.Parent, cancellationToken).Symbol;

		    var solution = document.Project.Solution;

		    // Renamer updates the declaration and its references across the solution, using the
		    // workspace's options.
		    var newSolution = await Renamer.RenameSymbolAsync(solution, symbol, newName, solution.Workspace.Options, cancellationToken);

            return newSolution;
        }
	}
}
