/*
 * Renames a flagged property to a Pascal-case spelling across the whole solution, with an extra
 * rule for boolean properties. RegisterCodeFixesAsync registers one action for the token at the
 * start of the first diagnostic's span, and BoolPublicProperty builds the new name when that
 * action runs. The property's type decides which table is used. For bool, known compound words map
 * to an "Is"-prefixed name, and any other name gets the prefix unless it already contains "Is".
 * For other types, compound words map to one fixed spelling and any other name has its first
 * letter upper-cased. Renamer then applies the chosen name to the declaration and every reference.
 */
using System;
using System.Collections.Immutable;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CodeActions;
using Microsoft.CodeAnalysis.CodeFixes;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Rename;
using Microsoft.CodeAnalysis.Text;

namespace CodingRules.CSharp.Code_Fix
{
    /// <summary>
    /// Shared makes MEF hand out one instance, so nothing specific to a single fix is kept in
    /// fields.
    /// </summary>
    [ExportCodeFixProvider("C#", Name = "PublicPropertyCodeFixProvider"), Shared]
    public class PublicPropertyCodeFixProvider : CodeFixProvider
    {
        private const string title = "Public property";

        public sealed override ImmutableArray<string> FixableDiagnosticIds
        {
            // All three ids lead to the same method, which picks its rule from the property's
            // type, not from the diagnostic id.
            get { return ImmutableArray.Create("PublicProperty", "BoolPublicProperty", "PublicPropertyCompoundWord"); }
        }

        public sealed override FixAllProvider GetFixAllProvider()
        {
            // BatchFixer lets Fix All apply these renames over a document, project or solution in
            // one pass.
            return WellKnownFixAllProviders.BatchFixer;
        }
        public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
        {
            var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

            // Only the first diagnostic in the context gets an action.
            var diagnostic = context.Diagnostics.First();
            // The span must begin on the property's identifier, because BoolPublicProperty treats
            // this token's Parent as the property declaration and casts its symbol to
            // IPropertySymbol.
            var token = root.FindToken(diagnostic.Location.SourceSpan.Start);




            context.RegisterCodeFix(
                CodeAction.Create(title, c => BoolPublicProperty(context.Document, token, c), title),
                diagnostic);
        }

        private async Task<Solution> BoolPublicProperty(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
        {
            // ValueText drops any verbatim @ prefix, so the switches below see the bare name.
            var text = declaration.ValueText;
            string updateName = "";
            // The upper-cased first character is worked out before the type check because both
            // branches fall back to pascalName.
            char fUpper = char.ToUpper(text[0]);
            // This is the Pascal fallback: the first character is upper-cased and the rest kept,
            // so "maxCount" becomes "MaxCount".
            string pascalName = fUpper + text.Substring(1);


            // The boolean branch is chosen by the property's type, as the analyzer chooses it.
            var property = (IPropertySymbol)(await document.GetSemanticModelAsync(cancellationToken)).GetDeclaredSymbol(declaration.Parent, cancellationToken);
            // SpecialType is System_Boolean only for bool itself; a bool? property is
            // Nullable<bool>, whose SpecialType is not System_Boolean, so it takes the non-boolean
            // branch and gets no "Is" prefix.
            if (property.Type.SpecialType == SpecialType.System_Boolean)
            {
                // Known compound words in any listed spelling map straight to the final name. In
                // this branch that name carries the "Is" prefix, so "userName" becomes
                // "IsUserName".
                switch (text)
                {

                    // Unlike the non-boolean table, "ID" is listed here too, so all three
                    // spellings end as "IsID".
                    case "Id":
                    case "id":
                    case "ID":
                        updateName = "IsID";
                        break;
                    case "CallBack":
                    case "callback":
                    case "Callback":
                        updateName = "IsCallback";
                        break;
                    case "Cancelled":
                    case "canceled":
                    case "Canceled":
                        updateName = "IsCanceled";
                        break;
                    case "EMail":
                    case "email":
                    // A name that already reads "IsEmail" matches here and maps to the same name.
                    case "IsEmail":
                        updateName = "IsEmail";
                        break;
                    case "EndPoint":
                    case "endpoint":
                    case "Endpoint":
                        updateName = "IsEndpoint";
                        break;
                    case "Indices":
                    case "indexes":
                    case "Indexes":
                        updateName = "IsIndexes";
                        break;
                    case "Filename":
                    case "fileName":
                    case "filename":
                        updateName = "IsFileName";
                        break;
                    case "HashTable":
                    case "hashtable":
                    case "Hashtable":
                        updateName = "IsHashtable";
                        break;
                    case "LogOut":
                    case "logOff":
                    case "LogOff":
                        updateName = "IsLogOff";
                        break;
                    case "LogIn":
                    case "logOn":
                    case "LogOn":
                        updateName = "IsLogOn";
                        break;
                    case "metadata":
                    case "MetaData":
                    case "metaData":
                    case "Metadata":
                        updateName = "IsMetadata";
                        break;
                    case "namespace":
                    case "NameSpace":
                    case "Namespace":
                        updateName = "IsNamespace";
                        break;
                    case "placeholder":
                    case "PlaceHolder":
                    case "Placeholder":
                        updateName = "IsPlaceholder";
                        break;
                    case "signIn":
                    case "SignOn":
                    case "SignIn":
                        updateName = "IsSignIn";
                        break;
                    case "signOut":
                    case "SignOff":
                    case "SignOut":
                        updateName = "IsSignOut";
                        break;
                    case "userName":
                    case "username":
                    case "Username":
                    case "UserName":
                        updateName = "IsUserName";
                        break;
                    case "whiteSpace":
                    case "Whitespace":
                    case "WhiteSpace":
                        updateName = "IsWhiteSpace";
                        break;
                    case "writable":
                    case "Writeable":
                    case "Writable":
                        updateName = "IsWritable";
                        break;
                }
                // An empty name means no compound-word case matched.
                if (updateName == "")
                {
                    // Only names whose Pascal fallback does not contain "Is" (case-sensitive,
                    // anywhere in the name) get the prefix, so "active" becomes "IsActive" and
                    // "isActive" becomes "IsActive".
                    updateName = pascalName;
                    // Contains is an ordinal, case-sensitive check, so "visible" gives "Visible",
                    // which has only a lower-case "is", and becomes "IsVisible". "listIsEmpty"
                    // gives "ListIsEmpty" and keeps that name.
                    if (!pascalName.Contains("Is"))
                    {
                        updateName = string.Format("Is{0}", pascalName);
                    }
                }
            }
            else
            {
                // Spellings that are already correct, such as "ID" or "Callback", have no case
                // here; they fall through to pascalName, which leaves them unchanged.
                switch (text)
                {
                    // For properties "Id" becomes "ID", while the parameter fix maps both "Id" and
                    // "ID" to "id".
                    case "Id":
                    case "id":
                        updateName = "ID";
                        break;
                    case "CallBack":
                    case "callback":
                        updateName = "Callback";
                        break;
                    case "Cancelled":
                    case "canceled":
                        updateName = "Canceled";
                        break;
                    case "EMail":
                    case "email":
                        updateName = "Email";
                        break;
                    case "EndPoint":
                    case "endpoint":
                        updateName = "Endpoint";
                        break;
                    case "Indices":
                    case "indexes":
                        updateName = "Indexes";
                        break;
                    case "Filename":
                    case "fileName":
                        updateName = "FileName";
                        break;
                    case "HashTable":
                    case "hashtable":
                        updateName = "Hashtable";
                        break;
                    case "LogOut":
                    case "logOff":
                        updateName = "LogOff";
                        break;
                    case "LogIn":
                    case "logOn":
                        updateName = "LogOn";
                        break;
                    case "metadata":
                    case "MetaData":
                    case "metaData":
                        updateName = "Metadata";
                        break;
                    case "namespace":
                    case "NameSpace":
                        updateName = "Namespace";
                        break;
                    case "placeholder":
                    case "PlaceHolder":
                        updateName = "Placeholder";
                        break;
                    case "signIn":
                    case "SignOn":
                        updateName = "SignIn";
                        break;
                    case "signOut":
                    case "SignOff":
                        updateName = "SignOut";
                        break;
                    case "userName":
                    case "Username":
                        updateName = "UserName";
                        break;
                    case "whiteSpace":
                    case "Whitespace":
                        updateName = "WhiteSpace";
                        break;
                    case "writable":
                    case "Writeable":
                        updateName = "Writable";
                        break;
                }
                if (updateName == "")
                {
                    // Any other name only has its first letter upper-cased, so "maxCount" becomes
                    // "MaxCount", and an already Pascal-case name is left as it is.
                    updateName = pascalName;
                }
            }


            // The declaration is resolved again here, and this symbol, the same property whose
            // type was checked above, is what gets renamed.
            var semanticModel = await document.GetSemanticModelAsync(cancellationToken);

            var symbol = semanticModel.GetDeclaredSymbol(declaration.Parent, cancellationToken);


            var oldSolution = document.Project.Solution;


            var optionSet = oldSolution.Workspace.Options;
            // The rename covers the declaration and all references in the solution, using the
            // workspace's current options. The changed solution is what the code action applies.
            var changedSolution = await Renamer.RenameSymbolAsync(document.Project.Solution, symbol, updateName, optionSet, cancellationToken);

            return changedSolution;
        }
    }
}
