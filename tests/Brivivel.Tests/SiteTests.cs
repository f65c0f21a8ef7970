/*
 * Exercises the running site over HTTP, one request sequence per test, with every client built on
 * the same configured base address. Sign-in, posting and fetching go through the statically
 * imported Site helpers, and PostLogin is the only cookie-carrying client built here. Tests that
 * create groups, votes or microblogs first make unique names or owner ids, then find their own
 * records by regex over the returned HTML or JSON. The only shared state is the site's data, so
 * each test creates what it later looks up.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// The site as test.sh starts it (fastcgi-mono-server4 behind nginx), over HTTP.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// Read once when the type is first used; every client here resolves its relative request
        /// paths against it.
        /// </summary>
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>
        /// Uses a fresh cookie container on each call, so every login starts with no session. The
        /// handler follows redirects by default, so it returns the page after a successful login
        /// rather than the redirect itself.
        /// </summary>
        private static string PostLogin(string userName, string password)
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
            using (var client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) })
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", userName }, { "Password", password } });
                return client.PostAsync("Account/Login", form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void TheStartRanToItsEndAndTheLoginPageAnswers()
        {
            // Climbs three directories from the test binaries to reach the web project's log and
            // checks that the start-up message was written.
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../Brivivel.Web/App_Data/Logs/log.txt"));
            Assert.Contains("站点已启动", log);

            using (var client = new HttpClient { BaseAddress = new Uri(siteUrl) })
            {
                string page = client.GetStringAsync("Account/Login").Result;
                // The form's user-name input proves the login view was rendered, not just that the
                // server answered.
                Assert.Contains("name=\"UserName\"", page);
            }
        }

        [Fact]
        public void AFragmentOpenedAsAPageIsAnsweredAsUtf8()
        {
            HttpClient client = SignIn("zhangsan");
            HttpResponseMessage response = client.GetAsync("Project/MyProjectList").Result;

            // A partial action requested as a full page must still report HTML with a UTF-8
            // charset; the charset compare ignores case, so "UTF-8" also passes.
            Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("utf-8", response.Content.Headers.ContentType.CharSet, StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void TheAdministratorSignsInAndSeesItsName()
        {
            string page = PostLogin("admin", "Admin@123");

            Assert.Contains("管理员", page);
            // The missing password input shows the answer is no longer the login form, so the
            // sign-in went through.
            Assert.DoesNotContain("name=\"Password\"", page);
        }

        [Fact]
        public void AWrongPasswordOrAnEmptyUserNameKeepsTheLoginPageWithItsMessage()
        {
            // Each failure path, a wrong password and an empty user name, must keep the form and
            // show its own message.
            Assert.Contains("用户名密码不匹配", PostLogin("admin", "wrong"));
            Assert.Contains("请输入用户名", PostLogin("", "Admin@123"));
        }

        [Fact]
        public void APostRefusedForWantOfPermissionAnswersWithItsMessage()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            // A unique name lets the regex below pick out this group's link among all listed
            // groups.
            string name = CoreFixture.Unique("拒绝群组");
            Assert.Contains("创建成功", Post(zhangsan, "Group/_CreateGroup", "Id", "0", "Name", name, "Description", "d", "IsPublic", "true", "JoinMethod", "Immediate"));
            // The id comes from the list link whose text is the name; with no match the capture is
            // an empty string.
            string groupId = Regex.Match(Get(zhangsan, "Group"), "href=\"/Group/(\\d+)\">" + name + "<").Groups[1].Value;

            // The GET overloads of these actions answer partials; the POST ones JSON.
            Assert.Contains("无权操作", Post(lisi, "Group/_EditGroup", "Id", groupId, "Name", name + "改", "Description", "d", "IsPublic", "true", "JoinMethod", "Immediate"));
            // The second user owns nothing here, so each JSON POST must come back with the refusal
            // message.
            Assert.Contains("无权操作", Post(lisi, "Group/_SetManagers", "groupId", groupId, "managerIds_UserId", "3"));
            Assert.Contains("无权操作", Post(lisi, "KB/_EditKB", "Id", "1", "Name", "改名"));
        }

        [Fact]
        public void EmptyListFieldsOfAFormBindAsNoValues()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            string title = CoreFixture.Unique("空字段投票");
            // A timestamp-based owner id, so the owner's newest-votes panel lists this vote.
            string ownerId = (DateTime.Now.Ticks / 1000).ToString();
            // The empty third option and the empty visibility and attachment fields must bind as
            // no values.
            Assert.Contains("发布成功", Post(zhangsan, "Vote/_Create", "TenantTypeId", "User", "OwnerId", ownerId, "Title", title, "Description", "",
                "VoteOption", "A", "VoteOption", "B", "VoteOption", "", "Count", "1", "DateExpired", DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm"),
                "ResultVisible", "Voters", "UserId_Visible", "", "Organization_Visible", "", "AttachmentIds", ""));
            string voteId = Regex.Match(Get(zhangsan, "Vote/RightSideVote?tenantTypeId=User&ownerId=" + ownerId), "voteId=(\\d+)\">" + title + "<").Groups[1].Value;
            string detail = Get(lisi, "Vote/VoteDetail?sourceId=" + voteId);
            Assert.Contains(title, detail);
            // Neither a link to user 0 nor a zero-attachment entry may appear, so the empty fields
            // did not bind as zero ids.
            Assert.DoesNotContain("/User/0\"", detail);
            Assert.DoesNotContain("附件 0", detail);

            string answer = Post(zhangsan, "Microblog/Create", "microblogBody", CoreFixture.Unique("无附件分享"), "range", "AllUsers", "tenantTypeId", "User", "attachmentIds", "", "noticeUserId", "");
            // The id is read from the JSON answer's "id" member.
            string microblogId = Regex.Match(answer, "\"id\":(\\d+)").Groups[1].Value;
            Assert.Equal(HttpStatusCode.OK, lisi.GetAsync("M/Microblog/Detail/" + microblogId).Result.StatusCode);
            Assert.Equal(HttpStatusCode.OK, lisi.GetAsync("Mobile/Information/_ActivityListData").Result.StatusCode);
        }

        [Fact]
        public void AUserWithoutAnAvatarShowsTheDefaultImage()
        {
            // Requested by a signed-in user; the card's first image is expected to be the default
            // avatar.
            string card = Get(SignIn("zhangsan"), "User/_UserCard?userId=3");
            string src = Regex.Match(card, "<img src=\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("avatar_", src);
            // A client without cookies, so the image must be served to an anonymous request.
            using (var client = new HttpClient { BaseAddress = new Uri(siteUrl) })
            {
                // The leading slash is trimmed so the path resolves under the base address instead
                // of the host root.
                var response = client.GetAsync(src.TrimStart('/')).Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("image/jpeg", response.Content.Headers.ContentType.MediaType);
            }
        }

        [Fact]
        public void AFormPageCarriesItsModelsRequiredMessagesAndTheScriptsThatCheckThem()
        {
            var zhangsan = SignIn("zhangsan");
            string page = Get(zhangsan, "Vote/_Create?tenantTypeId=User&ownerId=2");
            // These attributes carry the model's required-field messages into the HTML for
            // client-side checking.
            Assert.Contains("data-val-required=\"请输入标题\"", page);
            Assert.Contains("data-val-required=\"请输入投票选项\"", page);
            // Each script must be referenced by an exact tag and be fetchable with a 200.
            foreach (string script in new[] { "/Scripts/validate/jquery.validate.js", "/Scripts/validate/jquery.validate.unobtrusive.js", "/Scripts/Form.js" })
            {
                Assert.Contains("<script src=\"" + script + "\"></script>", page);
                Assert.Equal(HttpStatusCode.OK, zhangsan.GetAsync(script.TrimStart('/')).Result.StatusCode);
            }
        }
    }
}
