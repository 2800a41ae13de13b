using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Diagnostics;
using Microsoft.CodeAnalysis.Text;

namespace RoslynAnalyzer.Tests
{
    /// <summary>
    /// Runs an analyzer over a source string, and a code fix on the diagnostic it reports, the way
    /// the compiler and an IDE host join them.
    /// </summary>
    internal static class Run
    {
        private static readonly MetadataReference[] References = new[] { "System.Private.CoreLib.dll", "System.Runtime.dll" }
            .Select(name => MetadataReference.CreateFromFile(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), name)))
            .ToArray();

        public static Diagnostic[] Analyzer(DiagnosticAnalyzer analyzer, string source)
        {
            return Analyze(analyzer, Document(source));
        }

        /// <summary>
        /// Each diagnostic as its id and the source text it is reported on.
        /// </summary>
        public static string[] Reported(DiagnosticAnalyzer analyzer, string source)
        {
            return Analyzer(analyzer, source)
                .Select(d => d.Id + " " + d.Location.SourceTree.GetText().ToString(d.Location.SourceSpan))
                .ToArray();
        }

        /// <summary>
        /// Applies the fix to the first diagnostic with the given id and returns the changed text.
        /// </summary>
        public static string Fix(DiagnosticAnalyzer analyzer, CodeFixProvider fix, string source, string id)
        {
            var document = Document(source);
            var diagnostic = Analyze(analyzer, document).First(d => d.Id == id);
            var actions = new List<CodeAction>();
            var context = new CodeFixContext(document, diagnostic, (action, _) => actions.Add(action), CancellationToken.None);
            fix.RegisterCodeFixesAsync(context).Wait();
            var operation = actions.Single().GetOperationsAsync(CancellationToken.None).Result.OfType<ApplyChangesOperation>().Single();
            return operation.ChangedSolution.GetDocument(document.Id).GetTextAsync().Result.ToString();
        }

        private static Document Document(string source)
        {
            var workspace = new AdhocWorkspace();
            var project = workspace.AddProject("Test", LanguageNames.CSharp)
                .WithCompilationOptions(new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
                .WithMetadataReferences(References);
            return project.AddDocument("Test.cs", SourceText.From(source));
        }

        private static Diagnostic[] Analyze(DiagnosticAnalyzer analyzer, Document document)
        {
            var compilation = document.Project.GetCompilationAsync().Result;
            return compilation.WithAnalyzers(ImmutableArray.Create(analyzer)).GetAnalyzerDiagnosticsAsync().Result
                .OrderBy(d => d.Location.SourceSpan.Start)
                .ToArray();
        }
    }
}
