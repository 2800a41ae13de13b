/*
 * Reports naming diagnostics for method parameters as a Roslyn analyzer. Initialize registers one
 * callback per method symbol, and AnalyzeParameter walks that method's parameters in order. Each
 * name is first checked against a fixed list of compound words and spellings, which gives the
 * compound-word rule. Only if none matches is it checked for an upper-case start, which gives the
 * general rule. At most one diagnostic is reported per parameter, placed at its first location
 * with the name as message argument.
 */
using System;
using System.Collections.Immutable;
using System.Linq;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Diagnostics;

using RoslynAnalyzer;

namespace CodingRules.CSharp.Analyzerers
{
    [DiagnosticAnalyzer(LanguageNames.CSharp)]
    public class ParameterAnalyzer : DiagnosticAnalyzer
    {
        /// <summary>
        /// Id of the general rule, reported for parameter names that begin with an upper-case
        /// letter.
        /// </summary>
        public const string DiagnosticId = "Parameter";
        /// <summary>
        /// Id of the rule reported when a name exactly matches an entry in the compound-word list
        /// in AnalyzeParameter.
        /// </summary>
        public const string DiagnosticId1 = "ParameterCompoundWords";

        private static readonly LocalizableString Title = new LocalizableResourceString(
            nameof(Resources.NamingC11Title),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat = new LocalizableResourceString(
            nameof(Resources.NamingC11MessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description = new LocalizableResourceString(
            nameof(Resources.NamingC11Description),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Title1 = new LocalizableResourceString(
            nameof(Resources.NamingC11aTitle),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString MessageFormat1 = new LocalizableResourceString(
            nameof(Resources.NamingC11aMessageFormat),
            Resources.ResourceManager,
            typeof(Resources));

        private static readonly LocalizableString Description1 = new LocalizableResourceString(
            nameof(Resources.NamingC11aDescription),
            Resources.ResourceManager,
            typeof(Resources));

        private const string Category = "Naming";

        /// <summary>
        /// Both descriptors use Error severity and are enabled by default, so a match fails the
        /// build unless the rule is configured down.
        /// </summary>
        private static DiagnosticDescriptor Rule = new DiagnosticDescriptor(DiagnosticId, Title,
            MessageFormat, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description);

        private static DiagnosticDescriptor Rule1 = new DiagnosticDescriptor(DiagnosticId1, Title1,
            MessageFormat1, Category, DiagnosticSeverity.Error, isEnabledByDefault: true, description: Description1);

        /// <summary>
        /// The analyzer host rejects a diagnostic whose descriptor is absent from this array, so
        /// both rules must stay listed.
        /// </summary>
        public override ImmutableArray<DiagnosticDescriptor> SupportedDiagnostics => ImmutableArray.Create(Rule, Rule1);

        public override void Initialize(AnalysisContext context)
        {
            // Parameters are reached through their owning method, so one callback per method
            // covers its whole parameter list.
            context.RegisterSymbolAction(this.AnalyzeParameter, SymbolKind.Method);
        }

        private void AnalyzeParameter(SymbolAnalysisContext context)
        {
            var parameters = ((IMethodSymbol) context.Symbol).Parameters;
            for (var index = 0; index < parameters.Length; index++)
            {
                if (parameters[index].Kind == SymbolKind.Parameter || parameters[index].Kind == SymbolKind.Local)
                {
                    DiagnosticDescriptor rule = null;
                    // Matching is exact and case-sensitive: 'UserName' and 'Username' hit this
                    // list while 'userName' does not, and 'metaData' is the only entry starting
                    // lower-case.
                    switch (parameters[index].Name)
                    {
                        case "EMail":
                        case "Email":
                        case "Endpoint":
                        case "EndPoint":
                        case "FileName":
                        case "Filename":
                        case "Hashtable":
                        case "HashTable":
                        case "Id":
                        case "ID":
                        case "Indexes":
                        case "Indices":
                        case "LogIn":
                        case "LogOff":
                        case "LogOn":
                        case "LogOut":
                        case "MetaData":
                        case "Metadata":
                        case "NameSpace":
                        case "Namespace":
                        case "PlaceHolder":
                        case "Placeholder":
                        case "SignIn":
                        case "SignOff":
                        case "SignOn":
                        case "SignOut":
                        case "UserName":
                        case "Username":
                        case "WhiteSpace":
                        case "Whitespace":
                        case "Writable":
                        case "Writeable":
                        case "metaData":
                        case "CallBack":
                        case "Callback":
                        case "Canceled":
                        case "Cancelled":
                            // A list match takes precedence, because the general check below runs
                            // only while rule is still null, so a parameter gets at most one
                            // diagnostic.
                            rule = Rule1;
                            break;
                    }
                    // Example: 'Count' starts upper-case and gets Rule, 'count' gets nothing, and
                    // 'Email' was already caught above as Rule1.
                    if (rule == null && (Char.IsUpper(parameters[index].Name[0]) || parameters[index].Name.ToCharArray().All(Char.IsUpper)))
                    {
                        rule = Rule;
                    }
                    if (rule != null)
                    {
                        // The parameter name is passed as the message argument, and the first
                        // location points at the parameter's declaration.
                        var diagnostic = Diagnostic.Create(rule,
                            parameters[index].Locations[0], parameters[index].Name);

                        context.ReportDiagnostic(diagnostic);
                    }
                }
            }
        }
    }
}
