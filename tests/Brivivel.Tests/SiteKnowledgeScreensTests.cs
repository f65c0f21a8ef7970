/*
 * Exercises the knowledge and content screens of the running site over HTTP. The private SignIn
 * and Get take precedence over Site's imported ones: SignIn requires the login to answer with a
 * redirect, and Get requires status 200. LocationPath turns a redirect's Location into a path, so
 * relative and absolute forms compare alike. Wikis are created in the signed-in user's personal
 * library, opened by OpenMyKB, and their ids are read from the redirect after saving. Items
 * needing ids of their own take them from the current UTC ticks. The conversion callback test
 * writes attachment rows directly into the site's MySQL database and reads the flags back after
 * calling the api.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MySqlConnector;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// The site's screens of knowledge and content (knowledge, wiki, recommendations, announcements,
    /// advertising, common and shared pages, the conversion callback, the 404 page) over HTTP,
    /// against the site that test.sh starts.
    /// </summary>
    public class SiteKnowledgeScreensTests
    {
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>A client signed in as userName; redirects are not followed.</summary>
        private static HttpClient SignIn(string userName, string password)
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            var client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) };
            var response = PostForm(client, "Account/Login", "UserName", userName, "Password", password);
            // Only a redirect counts as a successful login here.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return client;
        }

        private static string PostText(HttpClient client, string url, params string[] fields)
        {
            return PostForm(client, url, fields).Content.ReadAsStringAsync().Result;
        }

        private static string Get(HttpClient client, string url)
        {
            var response = client.GetAsync(url).Result;
            // Redirects are not followed, so a page that redirects fails this assertion instead of
            // returning its target.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The path a redirect points to (the site may send it relative).</summary>
        private static string LocationPath(HttpResponseMessage response)
        {
            // Resolving against the site address makes a relative Location absolute, and an
            // absolute one stays as it is; only the path is kept. Example: both "/Wiki/5" and a
            // full URL to it give "/Wiki/5". No Location gives null.
            return response.Headers.Location == null ? null : new Uri(new Uri(siteUrl), response.Headers.Location).AbsolutePath;
        }

        /// <summary>Opens the user's personal library (a no-op when it is open) and gives its id.</summary>
        private static string OpenMyKB(HttpClient client, long userId)
        {
            // The success message is required on every call, including when the library is already
            // open.
            Assert.Contains("文库开启成功", PostText(client, "Knowledge/CreateKB", "ownerId", userId.ToString(), "tenantTypeId", "User"));
            // The first id in the JSON list of the user's libraries is taken; with no match the
            // result is an empty string.
            return Regex.Match(Get(client, "Knowledge/_GetMyKBs"), "\"id\":\"(\\d+)\"").Groups[1].Value;
        }

        private static string CreateWiki(HttpClient client, string kbId, string name, string body)
        {
            // Id 0 asks for a new wiki. A successful save redirects to the wiki's page, and the
            // trailing number of that path is the id.
            var response = PostForm(client, "Wiki/Edit", "Id", "0", "KBId", kbId, "Name", name, "Body", body, "TagNames", "制度");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return Regex.Match(LocationPath(response), "/Wiki/(\\d+)$").Groups[1].Value;
        }

        [Fact]
        public void AWikiIsWrittenEditedComparedAndRolledBack()
        {
            var client = SignIn("admin", "Admin@123");
            string kbId = OpenMyKB(client, 1);
            string name = CoreFixture.Unique("制度文章");
            string id = CreateWiki(client, kbId, name, "<p>第一版正文</p>");
            string other = CreateWiki(client, kbId, name + "乙", "<p>另一篇</p>");

            Assert.Contains("<p>第一版正文</p>", Get(client, "Wiki/" + id));
            string mine = Get(client, "Wiki/My");
            Assert.Contains(name, mine);
            Assert.Contains(name + "乙", mine);

            // Posting with Id and RefefrenceId both set to the wiki's id must redirect back to the
            // same page and add version 2 to its history.
            var edit = PostForm(client, "Wiki/Edit", "Id", id, "RefefrenceId", id, "KBId", kbId, "Name", name + "修订", "Body", "<p>第一版正文，第二版</p>");
            Assert.Equal("/Wiki/" + id, LocationPath(edit));
            string history = Get(client, "Wiki/History?id=" + id);
            Assert.Contains("当前版本 2", history);
            // The data-id of the first rollback button in the history is the version rolled back
            // to below.
            string versionId = Regex.Match(history, "wiki-rollback\" data-id=\"(\\d+)\"").Groups[1].Value;

            // The diff must mark the added text as an insertion.
            Assert.Contains("<ins class=\"diffins\">，第二版</ins>", Get(client, "Wiki/Diff?wikiId=" + id + "&wikiId=" + versionId));
            Assert.Contains("文章已回滚到指定版本", PostText(client, "Wiki/_Rollback", "id", versionId));
            Assert.Contains("<p>第一版正文</p>", Get(client, "Wiki/" + id));

            Assert.Contains("删除成功", PostText(client, "Wiki/_Delete", "id", other));
            // Deleting the same wiki a second time must fail.
            Assert.Contains("删除失败", PostText(client, "Wiki/_Delete", "id", other));
        }

        [Fact]
        public void HtmlIsTakenInTheWikiBodyOnlyAndADraftIsPublishedIntoItsWiki()
        {
            var client = SignIn("admin", "Admin@123");
            string kbId = OpenMyKB(client, 1);
            string name = CoreFixture.Unique("草稿文章");
            string id = CreateWiki(client, kbId, name, "正文");

            // A name holding HTML must not be saved: the answer must not redirect to a wiki page,
            // and the tagged name must not appear in the user's list.
            var htmlTitle = PostForm(client, "Wiki/Edit", "Id", "0", "KBId", kbId, "Name", "<b>" + name + "</b>", "Body", "正文");
            Assert.False((LocationPath(htmlTitle) ?? "").StartsWith("/Wiki/"));
            Assert.DoesNotContain("<b>" + name, Get(client, "Wiki/My"));

            // The draft's own id is read from its JSON answer, and the wiki's edit page must link
            // to that draft.
            string draft = PostText(client, "Wiki/_SaveDraft", "Id", id, "RefefrenceId", id, "KBId", kbId, "Name", name + "草稿", "Body", "<p>草稿正文</p>");
            string draftId = Regex.Match(draft, "\"Id\":(\\d+)").Groups[1].Value;
            Assert.Contains(name + "草稿", Get(client, "Wiki/Drafts"));
            Assert.Contains("/Wiki/Edit?id=" + draftId, Get(client, "Wiki/Edit?id=" + id));

            // Publishing posts the draft's id with the wiki as reference. The redirect must go to
            // the wiki's page, and the draft's own page then redirects to the 404 page.
            var publish = PostForm(client, "Wiki/Edit", "Id", draftId, "RefefrenceId", id, "KBId", kbId, "Name", name + "草稿", "Body", "<p>草稿正文</p>");
            Assert.Equal("/Wiki/" + id, LocationPath(publish));
            Assert.Contains("<p>草稿正文</p>", Get(client, "Wiki/" + id));
            Assert.Equal("/Error/404", LocationPath(client.GetAsync("Wiki/" + draftId).Result));
        }

        [Fact]
        public void APersonalLibraryOpensAndATeamLibraryOnlyForItsLeadersAndTemplatesStartAWiki()
        {
            var client = SignIn("zhangsan", "User@123");
            string kbId = OpenMyKB(client, 2);
            string team = DateTime.UtcNow.Ticks.ToString();
            // The project id comes from the current ticks; opening its library must be refused for
            // zhangsan.
            Assert.Contains("您没有权限开启文库", PostText(client, "Knowledge/CreateKB", "ownerId", team, "tenantTypeId", "Project"));

            Assert.Contains("文库：", Get(client, "Knowledge/_SelectKB?tenantTypeId=User&type=Wiki"));
            // The personal library's template list must hold two named templates and leave out a
            // third.
            string templates = Get(client, "Knowledge/_SelectKnowledgeTemplate?KbId=" + kbId);
            Assert.Contains("会议纪要", templates);
            Assert.Contains("工作总结", templates);
            Assert.DoesNotContain("旧版周报", templates);
            // Opening the editor with template 1 must prefill it with that template's text.
            Assert.Contains("会议主题", Get(client, "Wiki/Edit?kbId=" + kbId + "&templateId=1"));
        }

        [Fact]
        public void AnAdministratorRecommendsOrdersAndDeletesItemsAndOthersMayNot()
        {
            var admin = SignIn("admin", "Admin@123");
            string first = CoreFixture.Unique("推荐甲");
            string second = CoreFixture.Unique("推荐乙");
            // Item ids come from the ticks and are incremented per item, so the two items differ.
            long itemId = DateTime.UtcNow.Ticks;
            foreach (string itemName in new[] { first, second })
            {
                Assert.Contains("推荐成功", PostText(admin, "Recommend/_EditRecommendItem", "Id", "0", "ItemId", (itemId++).ToString(), "TenantTypeId", "Wiki",
                    "RecommendTypeId", "SiteSlide", "ItemName", itemName, "LinkAddress", "/Wiki/My", "IsLink", "true"));
            }
            string list = Get(admin, "Recommend/_ManageRecommendItems?recommendTypeId=SiteSlide");
            // New items must list in creation order, first before second.
            Assert.True(list.IndexOf(first) < list.IndexOf(second));
            // Searching from the second item's name picks its own up button, which carries its id
            // and the id it swaps with.
            Match up = Regex.Match(list.Substring(list.IndexOf(second)), "recommend-up\" data-id=\"(\\d+)\" data-reference=\"(\\d+)\"");
            Assert.Contains("交换成功", PostText(admin, "Recommend/_ChangeRecommendDisplayOrder", "id", up.Groups[1].Value, "referenceId", up.Groups[2].Value));
            string text = Get(admin, "Recommend/GetRecommendItemText?count=100&recommendTypeId=SiteSlide");
            // After the swap, the text listing must give the second item before the first.
            Assert.True(text.IndexOf(second) < text.IndexOf(first));

            var user = SignIn("lisi", "User@123");
            // A plain user is redirected away from the management page, and their delete must not
            // report success.
            Assert.Equal(HttpStatusCode.Redirect, user.GetAsync("Recommend/_ManageRecommendItems?recommendTypeId=SiteSlide").Result.StatusCode);
            Assert.DoesNotContain("删除成功", PostText(user, "Recommend/_DeleteRecommendItem", "recommendId", up.Groups[1].Value));

            Assert.Contains("删除成功", PostText(admin, "Recommend/_DeleteRecommendItem", "recommendId", up.Groups[1].Value));
            Assert.DoesNotContain(second, Get(admin, "Recommend/GetRecommendItemText?count=100&recommendTypeId=SiteSlide"));
        }

        [Fact]
        public void AnnouncementsAndAdvertisementsShowToUsers()
        {
            var client = SignIn("lisi", "User@123");
            string list = Get(client, "Announcement/AnnouncementList");
            // The seeded announcements 1 and 2 must show. An unknown id must still answer 200,
            // since Get requires it, with the not-found text.
            Assert.Contains("href=\"/Announcement/1\"", list);
            Assert.Contains("知识库使用说明", list);
            Assert.Contains("协作平台已经上线", Get(client, "Announcement/1"));
            Assert.Contains("在“我的文章”中", Get(client, "Announcement/2"));
            Assert.Contains("公告不存在", Get(client, "Announcement/999999"));

            Assert.Contains("查看全部公告", Get(client, "Advertising/_AdvertisingPosition?advertisingId=1"));
            Assert.Contains("进入我的文章", Get(client, "Advertising/_AdvertisingPosition?advertisingId=2"));
            // An unknown advertising position must render without any advertising markup.
            Assert.DoesNotContain("advertising", Get(client, "Advertising/_AdvertisingPosition?advertisingId=999999"));
        }

        [Fact]
        public void RatingsAttitudesFollowsAndSelectorsAnswerFromTheCommonPages()
        {
            var client = SignIn("lisi", "User@123");
            long objectId = DateTime.UtcNow.Ticks;
            foreach (long item in new[] { objectId, objectId + 1 })
            {
                // Two fresh objects are rated 4 each; only the first is used for the checks that
                // follow.
                Assert.Contains("评价成功", PostText(client, "Common/Rating", "objectId", item.ToString(), "tenantTypeId", "Wiki", "rating", "4", "ownerId", "1"));
            }
            // A second rating of the same object by the same user is refused, as is a score of 9.
            // The first object's average therefore stays at its single 4.
            Assert.Contains("您已评价过", PostText(client, "Common/Rating", "objectId", objectId.ToString(), "tenantTypeId", "Wiki", "rating", "5", "ownerId", "1"));
            Assert.Contains("不是有效的分值", PostText(client, "Common/Rating", "objectId", (objectId + 2).ToString(), "tenantTypeId", "Wiki", "rating", "9", "ownerId", "1"));
            Assert.Contains("平均 4.0 分", Get(client, "Common/Rating?objectId=" + objectId + "&tenantTypeId=Wiki&ownerId=1"));

            // Support brings the count to 1, repeating it is refused, and opposing afterwards
            // brings it back to 0. The Attachment tenant type is refused outright.
            Assert.Contains("\"Count\":1", PostText(client, "Common/_SupportOppose", "tenantTypeId", "Wiki", "objectId", objectId.ToString(), "ownerId", "1", "operation", "true"));
            Assert.Contains("与上次操作重复", PostText(client, "Common/_SupportOppose", "tenantTypeId", "Wiki", "objectId", objectId.ToString(), "ownerId", "1", "operation", "true"));
            Assert.Contains("\"Count\":0", PostText(client, "Common/_SupportOppose", "tenantTypeId", "Wiki", "objectId", objectId.ToString(), "ownerId", "1", "operation", "false"));
            Assert.Contains("无权操作", PostText(client, "Common/_SupportOppose", "tenantTypeId", "Attachment", "objectId", objectId.ToString(), "ownerId", "1", "operation", "false"));

            Assert.Contains("关注用户成功", PostText(client, "Common/_FollowUser", "followedUserId", "2"));
            Assert.Contains("取消关注用户成功", PostText(client, "Common/_CancelFollowUser", "followedUserId", "2"));

            // The invite list shows each user as display name followed by user name in
            // parentheses.
            string contacts = Get(client, "Common/InviteContacts?isAll=true");
            Assert.Contains("张三 (zhangsan)", contacts);
            Assert.Contains("管理员 (admin)", contacts);
            Assert.Contains("\"Name\":\"张三\"", Get(client, "Common/FrequentContacts?userIds=2,3"));
        }

        [Fact]
        public void TheUserPageCarriesTheFollowState()
        {
            var zhangsan = SignIn("zhangsan", "User@123");
            // The shown button of lisi's page (the hidden one follows it) and the address it posts to.
            Func<Match> shown = () => Regex.Match(Get(zhangsan, "User/3"), "<span class=\"follow-button\"><a title='([^']*)'[^>]* data-href='([^']*)'");
            // Cancelling first means the page starts in the not-followed state, whatever an
            // earlier run left.
            PostText(zhangsan, "Common/_CancelFollowUser", "followedUserId", "3");
            var button = shown();
            Assert.Equal("关注", button.Groups[1].Value);
            // The leading slash is trimmed so the path resolves under the client's base address
            // rather than replacing its whole path.
            Assert.Contains("关注用户成功", PostText(zhangsan, button.Groups[2].Value.TrimStart('/')));
            button = shown();
            Assert.Equal("取消关注", button.Groups[1].Value);
            Assert.Contains("取消关注用户成功", PostText(zhangsan, button.Groups[2].Value.TrimStart('/')));
            Assert.Equal("关注", shown().Groups[1].Value);
        }

        [Fact]
        public void ThePagesCarryTheHeaderAndFooterWidgetsAndAMissingPageReachesError404()
        {
            var client = SignIn("zhangsan", "User@123");
            string page = Get(client, "Announcement/AnnouncementList");
            Assert.Contains("<span class=\"current-user\">张三 (zhangsan)</span>", page);
            Assert.Contains("<div class=\"footer\">", page);

            // A missing controller, a missing action and a missing wiki id must each redirect to
            // the 404 page.
            foreach (string missing in new[] { "NoSuchController/Index", "Wiki/NoSuchAction", "Wiki/999999" })
            {
                var response = client.GetAsync(missing).Result;
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.Equal("/Error/404", LocationPath(response));
            }
            Assert.Contains("您访问的页面不存在", Get(client, "Error/404"));
        }

        [Fact]
        public void TheConversionCallbackMarksAnAttachmentWithTheServiceTokenOnly()
        {
            long id = DateTime.UtcNow.Ticks;
            // The site's database: the tests' connection string names brivivel_test.
            string connectionString = XDocument.Load(typeof(TestSettings).Assembly.Location + ".config").Descendants("add")
                .Where(a => (string)a.Attribute("name") == "DefaultConnectionString").Select(a => (string)a.Attribute("connectionString")).First()
                .Replace("Database=brivivel_test", "Database=brivivel");
            // Rows are written and read through a direct connection to the site's database, not
            // through the site.
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                // Two rows with consecutive ids: a document at id and a video at id + 1. No row is
                // inserted at id + 2.
                var insert = new MySqlCommand("INSERT INTO Attachment (Id, Name, MediaType, Extension) VALUES (@id, @name, 1, 'docx'), (@id + 1, @name, 1, 'mp4')", connection);
                insert.Parameters.AddWithValue("@id", id);
                insert.Parameters.AddWithValue("@name", CoreFixture.Unique("附件"));
                insert.ExecuteNonQuery();

                using (var client = new HttpClient { BaseAddress = new Uri(siteUrl) })
                {
                    // Each call posts an empty body; only the path and the Authorization header
                    // change between calls.
                    Func<string, HttpResponseMessage> call = path => client.PostAsync("api/AttachmentConvertCallback/" + path, new StringContent("")).Result;
                    // A call with no header and a call with a wrong Basic token must both answer
                    // 401.
                    Assert.Equal(HttpStatusCode.Unauthorized, call("SetHasThumbnail/" + id).StatusCode);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "wrong-token");
                    Assert.Equal(HttpStatusCode.Unauthorized, call("SetHasThumbnail/" + id).StatusCode);

                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "brivivel-local-service-token");
                    // With the service token, each flag call on an existing row must answer true,
                    // and a call on the absent id + 2 must answer false.
                    foreach (string path in new[] { "SetHasThumbnail/" + id, "SetHtmlPreviewTrue/" + id, "SetPageCount/" + id + "/12", "SetVideoPlayTrue/" + (id + 1), "SetHtmlPreviewFalse/" + (id + 1) })
                    {
                        Assert.Equal("true", call(path).Content.ReadAsStringAsync().Result);
                    }
                    Assert.Equal("false", call("SetHasThumbnail/" + (id + 2)).Content.ReadAsStringAsync().Result);
                }

                // CONCAT_WS skips NULL values, so flags never set drop out. "0,1,1,12" is the
                // document with thumbnail, preview and 12 pages; "1,0,1" is the video with preview
                // false and play true.
                var select = new MySqlCommand("SELECT CONCAT_WS(',', Id - @id, HasThumbnail, HtmlPreview, VideoPlay, PageCount) FROM Attachment WHERE Id IN (@id, @id + 1) ORDER BY Id", connection);
                select.Parameters.AddWithValue("@id", id);
                var rows = new List<string>();
                using (var reader = select.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0));
                    }
                }
                Assert.Equal(new[] { "0,1,1,12", "1,0,1" }, rows.ToArray());
            }
        }
    }
}
