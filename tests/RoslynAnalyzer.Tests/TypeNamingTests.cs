/*
 * Checks the type-level naming analyzers and their fixes: class and struct, enum, delegate,
 * generic type parameter and namespace. Each test gives the reported names in order, each with its
 * id. It then gives the text after the fix, which renames the declaration together with every use
 * of it.
 */
using CodingRules.CSharp.Analyzerers;
using CodingRules.CSharp.Code_Fix;

using Xunit;

namespace RoslynAnalyzer.Tests
{
    public class TypeNamingTests
    {
        [Fact]
        public void ClassReportsLowercaseAndCapitalsButNotAcronyms()
        {
            // "myClass" starts lowercase and "CUSTOMER" is all capitals. "XML" is a listed acronym
            // and "Good" has mixed case, so neither of those two is reported.
            var source = "class myClass { } struct CUSTOMER { } class Good { } class XML { }";

            Assert.Equal(new[] { "ClassStruct myClass", "ChangeClass CUSTOMER" }, Run.Reported(new ClassAnalyzer(), source));
        }

        [Theory]
        [InlineData("myClass", "MyClass", "ClassStruct")]
        [InlineData("CUSTOMER", "Customer", "ChangeClass")]
        public void ClassFixRenamesTypeAndUses(string name, string fixedName, string id)
        {
            // The name appears as the type, as the return type and after new, so the fix must
            // rename all three.
            var source = "class " + name + " { " + name + " Make() { return new " + name + "(); } }";

            Assert.Equal(source.Replace(name, fixedName), Run.Fix(new ClassAnalyzer(), new ClassCodeFixProvider(), source, id));
        }

        [Fact]
        public void Enumeration()
        {
            // "ShapeEnum" passes. The fix appends Enum, renaming both the field type and the
            // Color.Red access.
            var source = "enum Color { Red } enum ShapeEnum { Box } class C { Color c = Color.Red; }";

            Assert.Equal(new[] { "Enumeration Color" }, Run.Reported(new EnumAnalyzer(), source));
            Assert.Equal(source.Replace("Color", "ColorEnum"), Run.Fix(new EnumAnalyzer(), new EnumCodeFixProvider(), source, "Enumeration"));
        }

        [Fact]
        public void Delegate()
        {
            var source = "delegate void ClickDelegate(); delegate void SaveEventHandler(); class C { ClickDelegate d; }";

            // "SaveEventHandler" passes, and the fix renames the field type along with the
            // declaration.
            Assert.Equal(new[] { "Delegate ClickDelegate" }, Run.Reported(new DelegateAnalyzer(), source));
            Assert.Equal(source.Replace("ClickDelegate", "ClickEventHandler"), Run.Fix(new DelegateAnalyzer(), new DelegateCodeFixProvider(), source, "Delegate"));
        }

        [Fact]
        public void GenericTypeParameterOfTypesAndMethods()
        {
            var source = "class Box<Key, TValue> { Key Get<Item>(Item i) { return default(Key); } }";

            // "Key" and "Item" are reported, but "TValue" passes. The expected text renames only
            // Key, so Item is left unfixed.
            Assert.Equal(new[] { "GenericTypeParameter Key", "GenericTypeParameter Item" }, Run.Reported(new GenericTypeParameterAnalyzer(), source));
            Assert.Equal(source.Replace("Key", "TKey"), Run.Fix(new GenericTypeParameterAnalyzer(), new GenericTypeParameterCodeFixProvider(), source, "GenericTypeParameter"));
        }

        [Fact]
        public void NamespaceEachPart()
        {
            // Every dotted part is checked: "myCompany" and "inner" are reported, while "Tools"
            // and "Good" pass. The fix also renames the qualified reference myCompany.Tools.C, and
            // "inner" stays as it is.
            var source = "namespace myCompany.Tools { class C { } } namespace Good.inner { class D { myCompany.Tools.C c; } }";

            Assert.Equal(new[] { "Namespace myCompany", "Namespace inner" }, Run.Reported(new NamespaceAnalyzer(), source));
            Assert.Equal(source.Replace("myCompany", "MyCompany"), Run.Fix(new NamespaceAnalyzer(), new NamespaceCodeFixProvider(), source, "Namespace"));
        }
    }
}
