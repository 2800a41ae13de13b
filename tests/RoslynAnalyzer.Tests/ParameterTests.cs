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
            var source = "class C { void M(int Count, int Id, int count) { } }";

            Assert.Equal(new[] { "Parameter Count", "ParameterCompoundWords Id" }, Run.Reported(new ParameterAnalyzer(), source));
            Assert.Equal("Parameter 'Count' must start with a lowercase letter", Run.Analyzer(new ParameterAnalyzer(), source)[0].GetMessage());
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
