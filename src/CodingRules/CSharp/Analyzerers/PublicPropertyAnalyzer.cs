/*
 * Reports public property names that break the property naming rules, under three ids.
 * PublicPropertyCompoundWord covers a listed spelling, BoolPublicProperty a bool property whose
 * name lacks "Is", and PublicProperty a name that starts lowercase. AnalyzePublicProperty runs for
 * each property symbol and keeps only public properties that are not indexers. It then tries the
 * three checks in that fixed order, and each later check runs only while rule is still null. The
 * chosen descriptor is reported at the property's first location, with its name as the message
 * argument.
 */
using System.Collections.Immutable;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;

using RoslynAnalyzer;

namespace CodingRules.CSharp.Analyzerers
{
    [DiagnosticAnalyzer(LanguageNames.CSharp)]
    public class PublicPropertyAnalyzer : DiagnosticAnalyzer
    {
        public const string DiagnosticId = "PublicProperty";
        public const string DiagnosticId1 = "BoolPublicProperty";
        public const string DiagnosticId2 = "PublicPropertyCompoundWord";

        private static readonly LocalizableString Title = new LocalizableResourceString(
            nameof(Resources.NamingC05Title),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat = new LocalizableResourceString(
            nameof(Resources.NamingC05MessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description = new LocalizableResourceString(
            nameof(Resources.NamingC05Description),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Title1 = new LocalizableResourceString(
            nameof(Resources.NamingC05aTitle),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat1 = new LocalizableResourceString(
            nameof(Resources.NamingC05aMessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description1 = new LocalizableResourceString(
            nameof(Resources.NamingC05aDescription),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Title2 = new LocalizableResourceString(
            nameof(Resources.NamingC05bTitle),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat2 = new LocalizableResourceString(
            nameof(Resources.NamingC05bMessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description2 = new LocalizableResourceString(
            nameof(Resources.NamingC05bDescription),
            Resources.ResourceManager,
            typeof(Resources));

        private const string Category = "Naming";

        private static DiagnosticDescriptor Rule = new DiagnosticDescriptor(DiagnosticId, Title,
            MessageFormat, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description);

        private static DiagnosticDescriptor Rule1 = new DiagnosticDescriptor(DiagnosticId1, Title1,
            MessageFormat1, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description1);

        private static DiagnosticDescriptor Rule2 = new DiagnosticDescriptor(DiagnosticId2, Title2,
            MessageFormat2, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description2);

        /// <summary>
        /// All three descriptors must be listed here for AnalyzePublicProperty to report them.
        /// </summary>
        public override ImmutableArray<DiagnosticDescriptor> SupportedDiagnostics => ImmutableArray.Create(Rule, Rule1, Rule2);

        public override void Initialize(AnalysisContext context)
        {
            context.RegisterSymbolAction(this.AnalyzePublicProperty, SymbolKind.Property);
        }

        private void AnalyzePublicProperty(SymbolAnalysisContext context)
        {
            var property = (IPropertySymbol) context.Symbol;
            // An indexer has no name of its own to rename.
            if (property.DeclaredAccessibility != Accessibility.Public || property.IsIndexer)
            {
                return;
            }

            DiagnosticDescriptor rule = null;
            // The spellings that PublicPropertyCodeFixProvider maps to a fixed name.
            switch (property.Name)
            {
                // The match is exact and case-sensitive: "ID" and "Email" are not listed and go on
                // to the bool and casing checks.
                case "Id":
                case "id":
                case "CallBack":
                case "callback":
                case "Cancelled":
                case "canceled":
                case "EMail":
                case "email":
                case "EndPoint":
                case "endpoint":
                case "Indices":
                case "indexes":
                case "Filename":
                case "fileName":
                case "HashTable":
                case "hashtable":
                case "LogOut":
                case "logOff":
                case "LogIn":
                case "logOn":
                case "metadata":
                case "MetaData":
                case "metaData":
                case "namespace":
                case "NameSpace":
                case "placeholder":
                case "PlaceHolder":
                case "signIn":
                case "SignOn":
                case "signOut":
                case "SignOff":
                case "userName":
                case "Username":
                case "whiteSpace":
                case "Whitespace":
                case "writable":
                case "Writeable":
                    rule = Rule2;
                    break;
            }
            // The compound word wins, then the "Is" prefix of a bool, then the casing, so a name
            // gets at most one diagnostic.
            if (rule == null && property.Type.SpecialType == SpecialType.System_Boolean && !property.Name.Contains("Is"))
            {
                rule = Rule1;
            }
            // This check only sees names the earlier checks let through. So "count" of type int
            // gets PublicProperty, but "active" of type bool gets BoolPublicProperty instead,
            // because rule is already set.
            if (rule == null && char.IsLower(property.Name[0]))
            {
                rule = Rule;
            }
            if (rule != null)
            {
                // Exactly one diagnostic at most reaches this point, so a name breaking several
                // rules is reported under the first id only.
                context.ReportDiagnostic(Diagnostic.Create(rule, property.Locations[0], property.Name));
            }
        }
    }
}
