using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Company_Using.Tests
{
    public class SiteTests : IClassFixture<SiteFixture>
    {
        readonly HttpClient client;

        public SiteTests(SiteFixture site)
        {
            client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new System.Uri(site.Url) };
        }

        // The page's hidden fields (__VIEWSTATE, __EVENTVALIDATION), which a browser posts back.
        async Task<Dictionary<string, string>> HiddenFields(string page) =>
            Regex.Matches(await client.GetStringAsync(page), @"type=""hidden"" name=""(\w+)"" id=""\w+"" value=""([^""]*)""")
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

        async Task<HttpResponseMessage> Login(string password)
        {
            var fields = await HiddenFields("_default.aspx");
            fields["txt_User_ID"] = "123";
            fields["passwordfield"] = password;
            fields["btn_Login"] = "登入";
            return await client.PostAsync("_default.aspx", new FormUrlEncodedContent(fields));
        }

        [Fact]
        public async Task LoginWith123LeadsToUploadPage()
        {
            var response = await Login("123");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("/Web/UpFile.aspx", response.Headers.Location.OriginalString);
            Assert.NotEqual(HttpStatusCode.Found, (await client.GetAsync("Web/UpFile.aspx")).StatusCode);
        }

        [Fact]
        public async Task WrongPasswordShowsAlert()
        {
            var response = await Login("456");
            Assert.Contains("alert('密碼錯誤')", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UploadPageWithoutLoginRedirectsToLoginPage()
        {
            var response = await client.GetAsync("Web/UpFile.aspx");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.StartsWith("/_default.aspx", response.Headers.Location.OriginalString);
        }
    }
}
