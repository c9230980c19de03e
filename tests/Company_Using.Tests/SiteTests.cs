/*
 * Tests the site's login and upload pages over HTTP, with one running site shared by every test in
 * the class through the fixture. Each test gets a new client whose cookie container carries the
 * login session to later requests. Redirects are not followed, so a test can check the 302 status
 * and its Location. Login and Upload first GET their page to scrape the hidden fields, then post
 * those back with the form values and the name of the button that was pressed.
 */
using System.Collections.Generic;
using System.IO;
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
        readonly SiteFixture site;
        readonly HttpClient client;

        public SiteTests(SiteFixture site)
        {
            this.site = site;
            client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new System.Uri(site.Url) };
        }

        // The page's hidden fields (__VIEWSTATE, __EVENTVALIDATION), which a browser posts back.
        async Task<Dictionary<string, string>> HiddenFields(string page) =>
            Regex.Matches(await client.GetStringAsync(page), @"type=""hidden"" name=""(\w+)"" id=""\w+"" value=""([^""]*)""")
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);

        async Task<HttpResponseMessage> Login(string password, string userId = "123")
        {
            var fields = await HiddenFields("_default.aspx");
            fields["txt_User_ID"] = userId;
            fields["passwordfield"] = password;
            // Posting the button's name with its caption is what makes the page treat the post as
            // a click on the login button.
            fields["btn_Login"] = "登入";
            return await client.PostAsync("_default.aspx", new FormUrlEncodedContent(fields));
        }

        async Task<string> Upload(string name, byte[] bytes)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in await HiddenFields("Web/UpFile.aspx")) form.Add(new StringContent(field.Value), field.Key);
            // The file goes in field FU1 with the given name as its file name; the site judges the
            // extension by that name.
            form.Add(new ByteArrayContent(bytes), "FU1", name);
            form.Add(new StringContent("上傳"), "btnUpload");
            return await (await client.PostAsync("Web/UpFile.aspx", form)).Content.ReadAsStringAsync();
        }

        /// <summary>
        /// On Linux the backslash is an ordinary character and "D:\FileUpload" is not rooted, so it
        /// becomes a single folder name inside WorkDir. For example, "pack.zip" resolves to
        /// WorkDir/D:\FileUpload/pack.zip.
        /// </summary>
        string Stored(string name) => Path.Combine(site.WorkDir, @"D:\FileUpload", name);

        [Fact]
        public async Task LoginWith123LeadsToUploadPage()
        {
            var response = await Login("123");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Equal("/Web/UpFile.aspx", response.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("Web/UpFile.aspx")).StatusCode);
        }

        [Fact]
        public async Task WrongPasswordOrAccountShowsAlert()
        {
            var response = await Login("456");
            Assert.Contains("alert('密碼錯誤')", await response.Content.ReadAsStringAsync());
            // Valid password but unknown user id, so this alert must come from the account check.
            response = await Login("123", "999");
            Assert.Contains("alert('帳號不存在')", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UploadPageWithoutLoginRedirectsToLoginPage()
        {
            var response = await client.GetAsync("Web/UpFile.aspx");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // StartsWith lets the Location carry anything after the path, such as a query string.
            Assert.StartsWith("/_default.aspx", response.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task UploadStoresZipAndSecondOfSameNameBesideIt()
        {
            await Login("123");
            Assert.Contains("檔案上傳成功", await Upload("pack.zip", new byte[] { 1, 2, 3 }));
            Assert.Contains("檔案上傳成功", await Upload("pack.zip", new byte[] { 4, 5 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Stored("pack.zip")));
            // The second upload under the same name is stored as pack_1.zip, and the first file
            // keeps its bytes.
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Stored("pack_1.zip")));
        }

        [Fact]
        public async Task UploadRefusesExe()
        {
            await Login("123");
            Assert.Contains("不允許該檔案上傳", await Upload("tool.exe", new byte[] { 1 }));
            // Checking the disk shows that the refusal also kept the file from being written.
            Assert.False(File.Exists(Stored("tool.exe")));
        }

        [Fact]
        public async Task UploadRefusesZipOver21000000Bytes()
        {
            await Login("123");
            // 21000001 bytes is one byte over the limit in the test's name.
            Assert.Contains("檔案大小上限為 20MB，該檔案無法上傳", await Upload("big.zip", new byte[21000001]));
            Assert.False(File.Exists(Stored("big.zip")));
        }
    }
}
