/*
 * Checks each custom-method analyzer together with its code fix on a short source. Each test first
 * asserts what is reported; the expected strings join the diagnostic id with the reported name. It
 * then asserts the text the fix produces for that id, written as a replacement of the reported
 * expression in the source. Every source also holds a look-alike that must not be reported, such
 * as the same member on another receiver.
 */
using Peltaren.Custom_Methods.Analyzerers;
using Peltaren.Custom_Methods.Code_Fix;

using Xunit;

namespace RoslynAnalyzer.Tests
{
    /// <summary>
    /// The web types are not referenced, as in the projects that use these rules; the analyzers and
    /// fixes work on syntax alone.
    /// </summary>
    public class CustomMethodTests
    {
        [Fact]
        public void Browser()
        {
            var source = "class C { void M() { var b = Request.Browser; var q = Context.Request.Browser; var s = Settings.Browser; } }";

            // Request.Browser and Context.Request.Browser are both reported, but Settings.Browser
            // is not. The expected fixed text rewrites only the first access and leaves
            // Context.Request.Browser as it is.
            Assert.Equal(new[] { "BrowserAnalyzer Browser", "BrowserAnalyzer Browser" }, Run.Reported(new BrowserAnalyzer(), source));
            Assert.Equal(source.Replace("b = Request.Browser", "b = BrowserHelper.GetBrowser()"), Run.Fix(new BrowserAnalyzer(), new BrowserCodeFix(), source, "BrowserAnalyzer"));
        }

        [Fact]
        public void CallBackOnPage()
        {
            var source = "class C { void M() { var a = Page.IsCallback; var b = IsCallback; var c = Other.IsCallback; } }";

            // The Page-qualified IsCallback and the bare IsCallback are reported, while
            // Other.IsCallback is not.
            Assert.Equal(new[] { "CallBackAnalyzer IsCallback", "CallBackAnalyzer IsCallback" }, Run.Reported(new CallBackAnalyzer(), source));
            Assert.Equal(source.Replace("a = Page.IsCallback", "a = RequestHelper.IsCallback()"), Run.Fix(new CallBackAnalyzer(), new CallBackCodeFix(), source, "CallBackAnalyzer"));
            // The line break between Page and .IsCallback shows that the fix replaces the whole
            // member access, even when it spans lines.
            Assert.Equal("class C { bool M() { return RequestHelper.IsCallback(); } }", Run.Fix(new CallBackAnalyzer(), new CallBackCodeFix(), "class C { bool M() { return Page\n.IsCallback; } }", "CallBackAnalyzer"));
        }

        [Fact]
        public void ClientScript()
        {
            var source = "class C { void M() { Page.ClientScript.RegisterStartupScript(GetType(), \"k\", \"s\"); ClientScript.Render(); } }";

            // Only the Page-qualified call is reported, and the name it reports is the whole
            // Page.ClientScript.RegisterStartupScript. The bare ClientScript.Render passes. The
            // fix keeps the method name and its arguments.
            Assert.Equal(new[] { "ClientScriptAnalyzer Page.ClientScript.RegisterStartupScript" }, Run.Reported(new ClientScriptAnalyzer(), source));
            Assert.Equal(source.Replace("Page.ClientScript.", "ScriptHelper."), Run.Fix(new ClientScriptAnalyzer(), new ClientScriptCodeFix(), source, "ClientScriptAnalyzer"));
        }

        [Theory]
        [InlineData("Request", "CookieHelper.RequestCookies")]
        [InlineData("Response", "CookieHelper.ResponseCookies")]
        public void Cookies(string receiver, string helper)
        {
            // Request.Form shows that other members of the same receiver are not reported. The fix
            // keeps the ["id"] indexer after the helper.
            var source = "class C { void M() { var id = " + receiver + ".Cookies[\"id\"]; var f = Request.Form; } }";

            Assert.Equal(new[] { "CookiesAnalyzer Cookies" }, Run.Reported(new CookiesAnalyzer(), source));
            Assert.Equal(source.Replace(receiver + ".Cookies", helper), Run.Fix(new CookiesAnalyzer(), new CookiesCodeFix(), source, "CookiesAnalyzer"));
        }

        [Fact]
        public void LuceneSearchDocument()
        {
            var source = "class C { LuceneSearchDocument d; SearchDocument e; }";

            Assert.Equal(new[] { "LuceneSearchDocumentAnalyzer LuceneSearchDocument" }, Run.Reported(new LuceneSearchDocumentAnalyzer(), source));
            Assert.Equal(source.Replace("LuceneSearchDocument", "ISearchDocument"), Run.Fix(new LuceneSearchDocumentAnalyzer(), new LuceneSearchDocumentCodeFix(), source, "LuceneSearchDocumentAnalyzer"));
        }

        [Fact]
        public void PostBackBare()
        {
            var source = "class C { void M() { if (IsPostBack || Other.IsPostBack) { } } }";

            Assert.Equal(new[] { "PostBackAnalyzer IsPostBack" }, Run.Reported(new PostBackAnalyzer(), source));
            // Only the bare IsPostBack is reported and rewritten, and Other.IsPostBack is left
            // untouched.
            Assert.Equal(source.Replace("(IsPostBack", "(RequestHelper.IsPostBack()"), Run.Fix(new PostBackAnalyzer(), new PostbackCodeFix(), source, "PostBackAnalyzer"));
            // A Page-qualified access split across lines is also replaced whole with the helper
            // call.
            Assert.Equal("class C { bool M() { return RequestHelper.IsPostBack(); } }", Run.Fix(new PostBackAnalyzer(), new PostbackCodeFix(), "class C { bool M() { return Page\n.IsPostBack; } }", "PostBackAnalyzer"));
        }

        [Fact]
        public void UrlKeepsWhatFollows()
        {
            var source = "class C { void M() { var h = Request.URL.Host; var o = Other.URL; } }";

            Assert.Equal(new[] { "UrlAnalyzer URL" }, Run.Reported(new UrlAnalyzer(), source));
            // The fix replaces only the receiver, so the ".Host" that follows URL survives.
            Assert.Equal(source.Replace("Request.URL", "RequestContext.URL"), Run.Fix(new UrlAnalyzer(), new UrlCodeFix(), source, "UrlAnalyzer"));
        }
    }
}
