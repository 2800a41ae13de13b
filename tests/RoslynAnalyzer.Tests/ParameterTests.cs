using System.Linq;

using CodingRules.CSharp.Analyzerers;
using CodingRules.CSharp.Code_Fix;

using Xunit;

namespace RoslynAnalyzer.Tests
{
    public class ParameterTests
    {
        [Fact]
        public void ReportsCasingAndCompoundWordsOncePerName()
        {
            var diagnostics = Run.Analyzer(new ParameterAnalyzer(), "class C { void M(int Count, int Id, int count) { } }");

            Assert.Equal(new[] { "Parameter", "ParameterCompoundWords" }, diagnostics.Select(d => d.Id));
            Assert.Equal("Parameter 'Count' must start with a lowercase letter", diagnostics[0].GetMessage());
            Assert.Equal("Count", diagnostics[0].Location.SourceTree.GetText().ToString(diagnostics[0].Location.SourceSpan));
        }

        [Theory]
        [InlineData("Count", "count", "Parameter")]
        [InlineData("FileName", "fileName", "ParameterCompoundWords")]
        public void FixRenamesParameterAndUses(string name, string fixedName, string id)
        {
            var source = "class C { int M(string " + name + ") { return " + name + ".Length; } }";

            var text = Run.Fix(new ParameterAnalyzer(), new ParameterCodeFixProvider(), source, id);

            Assert.Equal(source.Replace(name, fixedName), text);
        }
    }
}
