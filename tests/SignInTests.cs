/*
 * Drives the running site's console sign-in through Site, which fetches the verify-code image to
 * read its cookie before posting. Each attempt is judged by final URL, status, page text and the
 * .SpaceBuilder cookie. Each test uses its own Site, so no cookies carry between tests, and the
 * tests need admin and member accounts with these passwords on the site.
 */
using System.Net;
using System.Net.Http;
using System.Web;
using Xunit;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's sign-in (AdminLogin) and home (ManageMainMenu) on the started site.</summary>
    public class SignInTests
    {
        [Fact]
        public void AdministratorSignsInAndSeesTheMainMenu()
        {
            Site site = new Site();
            site.SignIn("admin", "admin888");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            Assert.EndsWith("/Manage/Default.aspx", site.Url.AbsolutePath);
            Assert.Contains("管理员", site.Html);
            // The blog and forum links show the console menu itself was rendered, not just a page
            // at the right path.
            Assert.Contains("href=\"/Manage/ManageBlogThreads.aspx\"", site.Html);
            Assert.Contains("href=\"/Manage/ManageForumSections.aspx\"", site.Html);
        }

        [Fact]
        public void PagesAreServedAsUtf8()
        {
            // A bare HttpClient is enough because the sign-in page needs no cookies; the final
            // true compares the charset ignoring case.
            using (HttpClient client = new HttpClient())
                Assert.Equal("utf-8", client.GetAsync(Site.BaseUrl + "Manage/Login.aspx").Result.Content.Headers.ContentType.CharSet, true);
        }

        [Fact]
        public void AnonymousVisitorIsSentToTheSignInAndBackToThePage()
        {
            Site site = new Site();
            site.Get("Manage/Default.aspx");
            Assert.EndsWith("/Manage/Login.aspx", site.Url.AbsolutePath);
            Assert.Equal("/Manage/Default.aspx", HttpUtility.ParseQueryString(site.Url.Query)["ReturnUrl"]);
            // Signing in from the redirected page, query included, makes the postback carry
            // ReturnUrl, so the site should send the browser back to Default.aspx.
            site.SignIn("admin", "admin888", site.Url.PathAndQuery.TrimStart('/'));
            Assert.EndsWith("/Manage/Default.aspx", site.Url.AbsolutePath);
            Assert.Contains("href=\"/Manage/ManageBlogThreads.aspx\"", site.Html);
        }

        [Fact]
        public void WrongPasswordShowsTheControlsMessage()
        {
            Site site = new Site();
            site.SignIn("admin", "wrong");
            Assert.EndsWith("/Manage/Login.aspx", site.Url.AbsolutePath);
            Assert.Contains("用户名或密码出错", site.Html);
            Assert.Null(site.Cookie(".SpaceBuilder"));
        }

        [Fact]
        public void WrongVerifyCodeIsRefused()
        {
            Site site = new Site();
            site.Get("Manage/Login.aspx");
            // Unlike SignIn, this never fetches the verify-code image, so the posted "none" has no
            // issued code to match.
            site.PostBack("LoginButton", "Username", "admin", "Password", "admin888", "VerifyCode", "none");
            Assert.Contains("验证码错误", site.Html);
            Assert.Null(site.Cookie(".SpaceBuilder"));
        }

        [Fact]
        public void SignedInMemberMayNotEnterTheConsole()
        {
            Site site = new Site();
            site.SignIn("member", "member888");
            Assert.NotNull(site.Cookie(".SpaceBuilder"));
            // Status is that of the last response after redirects, so the member holds a cookie
            // yet does not reach the console with OK.
            Assert.NotEqual(HttpStatusCode.OK, site.Status);
            Assert.DoesNotContain("ManageBlogThreads.aspx", site.Html);
        }
    }
}
