/*
 * Offers a quick fix for two field-naming diagnostics that renames a flagged field to a name with
 * an "m" prefix. RegisterCodeFixesAsync captures the reported token and registers one action. When
 * that action runs, PrependM works out the new name. It first checks a fixed table of known
 * spellings. If the name is not in the table, it builds the name from the original by adding "m"
 * and an upper-case first letter. The field's declared symbol is then renamed through the whole
 * solution.
 */
namespace CodingRules.CSharp.Code_Fix
{
	using System.Collections.Immutable;
	using System.Composition;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;

	using Microsoft.CodeAnalysis;
	using Microsoft.CodeAnalysis.CodeActions;
	using Microsoft.CodeAnalysis.CodeFixes;

	[ExportCodeFixProvider("C#", Name = nameof(NonPublicFieldCodeFixProvider)), Shared]
	public class NonPublicFieldCodeFixProvider : CodeFixProvider
	{
		private const string title = "Preperd 'm' to private field";

		public sealed override ImmutableArray<string> FixableDiagnosticIds
		{
			get
			{
				return ImmutableArray.Create<string>("NonPublicField", "NonPublicFieldCoumpoundWords");
			}
		}

		public sealed override FixAllProvider GetFixAllProvider()
		{
			return WellKnownFixAllProviders.BatchFixer;
		}

		public sealed override async Task RegisterCodeFixesAsync(CodeFixContext context)
		{
			var root = await context.Document.GetSyntaxRootAsync(context.CancellationToken).ConfigureAwait(false);

			// Only the first diagnostic is handled, and its span start gives the field's
			// identifier token.
			var diagnostic = context.Diagnostics.First();
			var diagnosticSpan = diagnostic.Location.SourceSpan;

		    var token = root.FindToken(diagnosticSpan.Start);

			context.RegisterCodeFix(
				CodeAction.Create(
					title: title, 
					createChangedSolution: c => PrependM(context.Document, token, c),
					equivalenceKey: title),
				diagnostic);
		}

		private async Task<Solution> PrependM(Document document, SyntaxToken declaration, CancellationToken cancellationToken)
		{
			var name = declaration.ValueText;
			// An empty string marks that no table entry matched, and the check after the switch
			// tests for exactly this.
			var newname = "";

		    // Case labels are exact and case-sensitive, and the spellings that share a label all
		    // map to one fixed result, so "Id" and "id" both become "mID". A spelling not listed,
		    // such as "ID", falls through to the generic rule.
		    switch (name)
		    {
		        case "Id":
		        case "id":
		            newname = "mID";
		            break;
		        case "CallBack":
		        case "callback":
		            newname = "mCallback";
		            break;
		        case "Cancelled":
		        case "canceled":
		            newname = "mCanceled";
		            break;
		        case "EMail":
		        case "email":
		            newname = "mEmail";
		            break;
		        case "EndPoint":
		        case "endpoint":
		            newname = "mEndpoint";
		            break;
		        case "Indices":
		        case "indexes":
		            newname = "mIndexes";
		            break;
		        case "Filename":
		        case "fileName":
		            newname = "mFileName";
		            break;
		        case "HashTable":
		        case "hashtable":
		            newname = "mHashtable";
		            break;
		        case "LogOut":
		        case "logOff":
		            newname = "mLogOff";
		            break;
		        case "LogIn":
		        case "logOn":
		            newname = "mLogOn";
		            break;
		        case "metadata":
		        case "MetaData":
		        case "metaData":
		            newname = "mMetadata";
		            break;
		        case "namespace":
		        case "NameSpace":
		            newname = "mNamespace";
		            break;
		        case "placeholder":
		        case "PlaceHolder":
		            newname = "mPlaceholder";
		            break;
		        case "signIn":
		        case "SignOn":
		            newname = "mSignIn";
		            break;
		        case "signOut":
		        case "SignOff":
		            newname = "mSignOut";
		            break;
		        case "userName":
		        case "Username":
		            newname = "mUserName";
		            break;
		        case "whiteSpace":
		        case "Whitespace":
		            newname = "mWhiteSpace";
		            break;
		        case "writable":
		        case "Writeable":
		            newname = "mWritable";
		            break;
		        default:
		            break;
		    }

		    if (newname == "")
		    {
                // A name made only of upper-case letters is lowered after its first letter, so
                // "URL" becomes "Url" and then "mUrl". Digits and underscores are not upper-case,
                // so "MAX_SIZE" goes to the else branch and becomes "mMAX_SIZE".
                if (name.ToCharArray().All(char.IsUpper))
                {

                    var lowerName = char.ToUpper(name[0]) + name.Substring(1).ToLower();
                    newname = string.Format("m{0}", lowerName);
                }
                else
		        {
		            // Other names keep their letters and only have the first one raised, so
		            // "count" becomes "mCount". An empty name would throw on name[0].
		            newname = string.Format("m{0}", char.ToUpper(name[0]) + name.Substring(1));

		        }
		    }
            
		    var sem = await document.GetSemanticModelAsync(cancellationToken);
		    // GetDeclaredSymbol resolves the symbol that a declaring node introduces, so the
		    // token's parent must be the field's declarator itself and not a reference to it.
		    var symbol = sem.GetDeclaredSymbol(declaration.Parent, cancellationToken);

		    var solution = document.Project.Solution;

		    // The rename covers the field and its uses in every project of the solution, which is
		    // why the action returns a changed Solution rather than a changed Document.
		    var newSolution = await Microsoft.CodeAnalysis.Rename.Renamer.RenameSymbolAsync(solution, symbol, newname, solution.Workspace.Options, cancellationToken);

            return newSolution;
        }
	}
}
