/*
 * Offers a code fix for diagnostics with the id LuceneSearchDocumentAnalyzer that renames an
 * identifier spelled LuceneSearchDocument to ISearchDocument. RegisterCodeFixesAsync finds the
 * identifier under the first reported diagnostic and registers one action. When the action runs,
 * Lucene swaps that single node in the document's syntax root and returns the solution holding the
 * updated document. Any other identifier yields an unchanged document.
 */
using System.Collections.Immutable;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.Editing;
using Microsoft.CodeAnalysis.CSharp;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.CSharp.Extensions;
using System;

namespace Peltaren.Custom_Methods.Code_Fix
{
    [ExportCodeFixProvider(LanguageNames.CSharp, Name = nameof(LuceneSearchDocumentCodeFix)), Shared]
    public class LuceneSearchDocumentCodeFix : CodeFixProvider
    {
        public const string title = nameof(LuceneSearchDocumentCodeFix);

        public sealed override ImmutableArray<string> FixableDiagnosticIds => ImmutableArray.Create("LuceneSearchDocumentAnalyzer");

        public sealed override FixAllProvider GetFixAllProvider() => WellKnownFixAllProviders.BatchFixer;
       
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var tree = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);
            var diagnostic = context.Diagnostics.First();
            // Starting at the token where the diagnostic begins, the walk goes up through its
            // ancestors, stepping out of trivia if needed, and takes the nearest
            // IdentifierNameSyntax; First throws if there is none.
            var identifier = tree.FindToken(diagnostic.Location.SourceSpan.Start).Parent.AncestorsAndSelf(true).OfType<IdentifierNameSyntax>().First();

            context.RegisterCodeFix(CodeAction.Create(title, c => Lucene(context.Document, identifier, c), title), diagnostic);
        }

        async Task<Solution> Lucene(Document document, IdentifierNameSyntax declaration, CancellationToken c)
        {
            SyntaxNode root = await document.GetSyntaxRootAsync(c);
            SyntaxToken token = declaration.Identifier;
            String name = token.ValueText;
            String newName = name;
            SyntaxNode newRoot = root;
            // The check is exact and case-sensitive, so for any other spelling newRoot stays the
            // original root.
            if (name.Equals("LuceneSearchDocument"))
            {
                newName = "ISearchDocument";
                IdentifierNameSyntax replacementNode = SyntaxFactory.IdentifierName(declaration.ToString().Replace(name, newName));
                newRoot = root.ReplaceNode(declaration, replacementNode);
            }
            await document.GetSemanticModelAsync(c);
            return document.WithSyntaxRoot(newRoot).Project.Solution;
        }
    }
}
