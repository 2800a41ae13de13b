/*
 * Reports class and struct names that break the casing rules. Initialize registers AnalyzeClass
 * for every named type, and AnalyzeClass drops every kind but class and struct. A name whose first
 * character is lowercase gets ClassStruct. A name made only of uppercase letters gets ChangeClass,
 * unless it is one of the listed acronyms. At most one descriptor is chosen and reported, with the
 * type name as the message argument.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;

using RoslynAnalyzer;

namespace CodingRules.CSharp.Analyzerers
{
    [DiagnosticAnalyzer(LanguageNames.CSharp)]
    public class ClassAnalyzer : DiagnosticAnalyzer
    {
        public const string DiagnosticId = "ClassStruct";
        public const string DiagnosticId1 = "ChangeClass";

        private static readonly LocalizableString Title = new LocalizableResourceString(
            nameof(Resources.NamingC01Title),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat = new LocalizableResourceString(
            nameof(Resources.NamingC01MessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description = new LocalizableResourceString(
            nameof(Resources.NamingC01Description),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Title1 = new LocalizableResourceString(
            nameof(Resources.NamingC01aTitle),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat1 = new LocalizableResourceString(
            nameof(Resources.NamingC01aMessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description1 = new LocalizableResourceString(
            nameof(Resources.NamingC01aDescription),
            Resources.ResourceManager,
            typeof(Resources));

        private const string Category = "Naming";

        /// <summary>
        /// Each descriptor that AnalyzeClass reports must also be listed in SupportedDiagnostics
        /// below; both share the Naming category and Error severity.
        /// </summary>
        private static DiagnosticDescriptor Rule = new DiagnosticDescriptor(DiagnosticId, Title,
            MessageFormat, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description);

        private static DiagnosticDescriptor Rule1 = new DiagnosticDescriptor(DiagnosticId1, Title1,
            MessageFormat1, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description1);

        /// <summary>
        /// The acronyms that ClassCodeFixProvider keeps as they are, so they are not reported.
        /// </summary>
        private static readonly string[] Acronyms = { "CMS", "IO", "UI", "HTML", "GUID", "ID", "IIS", "XML", "CLR", "URL" };

        public override ImmutableArray<DiagnosticDescriptor> SupportedDiagnostics => ImmutableArray.Create(Rule, Rule1);

        public override void Initialize(AnalysisContext context)
        {
            // The action fires for enums, interfaces and delegates as well, which is why
            // AnalyzeClass checks TypeKind first.
            context.RegisterSymbolAction(this.AnalyzeClass, SymbolKind.NamedType);
        }

        private void AnalyzeClass(SymbolAnalysisContext context)
        {
            var type = (INamedTypeSymbol) context.Symbol;
            if (type.TypeKind != TypeKind.Class && type.TypeKind != TypeKind.Struct)
            {
                return;
            }

            DiagnosticDescriptor rule = null;
            // A name that starts lowercase holds a lowercase letter, so a name gets at most one of
            // the two diagnostics.
            if (Char.IsLower(type.Name[0]))
            {
                rule = Rule;
            }
            else if (type.Name.ToCharArray().All(Char.IsUpper) && !Acronyms.Contains(type.Name))
            {
                rule = Rule1;
            }
            if (rule != null)
            {
                // Locations[0] is the first declaration, so a partial type is reported only once,
                // at that spot.
                context.ReportDiagnostic(Diagnostic.Create(rule, type.Locations[0], type.Name));
            }
        }
    }
}
