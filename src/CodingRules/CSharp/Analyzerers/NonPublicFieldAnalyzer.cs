/*
 * Reports non-public fields whose names break the field naming rules. AnalyzeNonPublicField runs
 * once for each field symbol and skips public, constant and compiler-generated fields. It then
 * matches the name against a fixed list of spellings for NonPublicFieldCoumpoundWords. If nothing
 * matches, it requires an "m" prefix followed by an uppercase letter, and reports NonPublicField
 * otherwise. Each field gets at most one diagnostic, at its first location, with its name as the
 * message argument.
 */
using System.Collections.Immutable;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;

using RoslynAnalyzer;

namespace CodingRules.CSharp.Analyzerers
{
    [DiagnosticAnalyzer(LanguageNames.CSharp)]
    public class NonPublicFieldAnalyzer : DiagnosticAnalyzer
    {
        public const string DiagnosticId = "NonPublicField";
        public const string DiagnosticId1 = "NonPublicFieldCoumpoundWords";

        private static readonly LocalizableString Title = new LocalizableResourceString(
            nameof(Resources.NamingC04Title),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat = new LocalizableResourceString(
            nameof(Resources.NamingC04MessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description = new LocalizableResourceString(
            nameof(Resources.NamingC04Description),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Title1 = new LocalizableResourceString(
            nameof(Resources.NamingC04aTitle),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat1 = new LocalizableResourceString(
            nameof(Resources.NamingC04aMessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description1 = new LocalizableResourceString(
            nameof(Resources.NamingC04aDescription),
            Resources.ResourceManager,
            typeof(Resources));

        private const string Category = "Naming";

        private static DiagnosticDescriptor Rule = new DiagnosticDescriptor(DiagnosticId, Title,
            MessageFormat, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description);

        private static DiagnosticDescriptor Rule1 = new DiagnosticDescriptor(DiagnosticId1, Title1,
            MessageFormat1, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description1);

        public override ImmutableArray<DiagnosticDescriptor> SupportedDiagnostics => ImmutableArray.Create(Rule, Rule1);

        public override void Initialize(AnalysisContext context)
        {
            // Each declarator is its own field symbol, so in "int a, b;" both names are checked
            // separately.
            context.RegisterSymbolAction(this.AnalyzeNonPublicField, SymbolKind.Field);
        }

        private void AnalyzeNonPublicField(SymbolAnalysisContext context)
        {
            var field = (IFieldSymbol) context.Symbol;
            // Enum members are constant fields, so they always pass here. Private, protected and
            // internal fields all go on, static and readonly ones included. Implicitly declared
            // fields, such as the backing fields of auto-properties, have no written name to
            // rename.
            if (field.DeclaredAccessibility == Accessibility.Public || field.IsConst || field.IsImplicitlyDeclared)
            {
                return;
            }

            DiagnosticDescriptor rule = null;
            // The spellings that NonPublicFieldCodeFixProvider maps to a fixed name.
            switch (field.Name)
            {
                // The match is exact and case-sensitive: "Id" and "id" hit, but "ID" and "mId" are
                // not listed and fall through to the prefix check.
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
                    rule = Rule1;
                    break;
            }
            // Only names that matched no listed spelling reach this check, so a name gets at most
            // one of the two diagnostics.
            if (rule == null && !(field.Name.Length > 1 && field.Name[0] == 'm' && char.IsUpper(field.Name[1])))
            {
                rule = Rule;
            }
            if (rule != null)
            {
                // The reported name lets the message show which field must change.
                context.ReportDiagnostic(Diagnostic.Create(rule, field.Locations[0], field.Name));
            }
        }
    }
}
