/*
 * Checks the constant, non-public field and public property naming analyzers and their fixes. The
 * tests cover which names are reported, in declaration order and with which id, and that each fix
 * renames the declaration together with its uses. Each source mixes names that break a rule with
 * names that pass.
 */
using CodingRules.CSharp.Analyzerers;
using CodingRules.CSharp.Code_Fix;

using Xunit;

namespace RoslynAnalyzer.Tests
{
    public class MemberNamingTests
    {
        [Theory]
        [InlineData("maxValue", "MAX_VALUE")]
        [InlineData("max", "MAX")]
        public void ConstantOfClassNotEnumMember(string name, string fixedName)
        {
            // The enum member Red and LIMIT are constants that pass. "maxValue" becomes
            // "MAX_VALUE", split at its capital and uppercased, and Replace also renames its use
            // in Get.
            var source = "enum ColorEnum { Red } class C { const int " + name + " = 1; const int LIMIT = 2; int Get() { return " + name + "; } }";

            Assert.Equal(new[] { "Constant " + name }, Run.Reported(new ConstAnalyzer(), source));
            Assert.Equal(source.Replace(name, fixedName), Run.Fix(new ConstAnalyzer(), new ConstCodeFixProvider(), source, "Constant"));
        }

        [Fact]
        public void NonPublicFieldCompoundWordWinsAndPrefixedOrPublicOrConstPass()
        {
            // "count" lacks the m prefix and "id" is a listed spelling. "mTotal" is prefixed,
            // "size" is public, and LIMIT and Red are constants, so none of those three is
            // reported.
            var source = "enum ColorEnum { Red } class C { int count; int id; int mTotal; public int size; const int LIMIT = 1; }";

            Assert.Equal(new[] { "NonPublicField count", "NonPublicFieldCoumpoundWords id" }, Run.Reported(new NonPublicFieldAnalyzer(), source));
        }

        [Theory]
        [InlineData("count", "mCount", "NonPublicField")]
        [InlineData("id", "mID", "NonPublicFieldCoumpoundWords")]
        public void NonPublicFieldFixRenamesFieldAndUses(string name, string fixedName, string id)
        {
            var source = "class C { int " + name + "; int Get() { return " + name + "; } }";

            // A compound-word fix also adds the prefix, so "id" becomes "mID".
            Assert.Equal(source.Replace(name, fixedName), Run.Fix(new NonPublicFieldAnalyzer(), new NonPublicFieldCodeFixProvider(), source, id));
        }

        [Fact]
        public void PublicPropertyCompoundWordThenBoolThenCasing()
        {
            // "total" is not public and is skipped; "IsOpen" and "Size" pass every check.
            var source = "class C { public int id { get; set; } public bool Active { get; set; } public bool IsOpen { get; set; }"
                + " public int count { get; set; } public int Size { get; set; } int total { get; set; } }";

            Assert.Equal(new[] { "PublicPropertyCompoundWord id", "BoolPublicProperty Active", "PublicProperty count" }, Run.Reported(new PublicPropertyAnalyzer(), source));
        }

        [Theory]
        [InlineData("int", "id", "ID", "PublicPropertyCompoundWord")]
        [InlineData("bool", "id", "IsID", "PublicPropertyCompoundWord")]
        [InlineData("bool", "Active", "IsActive", "BoolPublicProperty")]
        [InlineData("bool", "isActive", "IsActive", "BoolPublicProperty")]
        [InlineData("int", "maxCount", "MaxCount", "PublicProperty")]
        public void PublicPropertyFixRenamesPropertyAndUses(string type, string name, string fixedName, string id)
        {
            var source = "class C { public " + type + " " + name + " { get; set; } object Get() { return " + name + "; } }";

            Assert.Equal(source.Replace(name, fixedName), Run.Fix(new PublicPropertyAnalyzer(), new PublicPropertyCodeFixProvider(), source, id));
        }
    }
}
