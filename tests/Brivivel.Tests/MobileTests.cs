/*
 * Checks the mobile side of the site over HTTP. This covers the Mobile home, the information
 * center, organizations and emotions, and colleague search. It also covers the mobile data actions
 * of the knowledge base, microblog, report, schedule and task modules. Most answers are read as
 * JSON through Json and compared with records the test has just made through the desktop forms,
 * found again by their generated names. Several tests also fetch the desktop page for the same
 * record to confirm both sides agree. MobileColleagueTests re-saves the seeded users 1201 to 1203
 * through administration before it searches for them, then checks requests sent between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// The mobile pages (012) and the modules' mobile actions over HTTP against the site that
    /// test.sh starts.
    /// </summary>
    public class MobileTests
    {
        /// <summary>
        /// Shared with MobileColleagueTests. GetStringAsync throws on a non-success status, and a
        /// body that is not JSON makes JToken.Parse throw, so either failure surfaces as an
        /// exception in the calling test.
        /// </summary>
        internal static JToken Json(HttpClient client, string url)
        {
            return JToken.Parse(client.GetStringAsync(url).Result);
        }

        private static string Date(int days, int hour)
        {
            // Today at midnight plus whole days and hours. For example, Date(2, 10) is two days
            // from today at 10:00, written with year, month and day and then hours and minutes.
            return DateTime.Today.AddDays(days).AddHours(hour).ToString("yyyy-MM-dd HH:mm");
        }

        [Fact]
        public void TheMobileHomeShowsTheMobileMenuAndEachModulesMobileWidget()
        {
            string home = SignIn("zhangsan").GetStringAsync("Mobile").Result;

            // The home page must carry the information menu link, and each module's data URL or
            // form action. userId=2 is zhangsan, the signed-in user.
            Assert.Contains("<a href=\"/Mobile#/Information\">消息</a>", home);
            Assert.Contains("文库", home);
            Assert.Contains("/KB/Mobile/KnowledgeListData", home);
            Assert.Contains("/Task/Mobile/UserTaskListData?userId=2", home);
            Assert.Contains("/Schedule/Mobile/UserScheduleListData", home);
            Assert.Contains("action=\"/Microblog/CreateInMobile\"", home);
            Assert.Contains("action=\"/Vote/MobileCastVote\"", home);
        }

        [Fact]
        public void TheInformationCenterGivesTheNewActivitiesAndNoticesOfTwoPostsThatNameTheUser()
        {
            var mobilea = SignIn("mobilea");
            var mobileb = SignIn("mobileb");
            var texts = new[] { CoreFixture.Unique("移动甲"), CoreFixture.Unique("移动乙") };
            // Each post uses the AtUsers range and mentions user 1202 (mobileb), who reads the
            // information center below.
            Func<string, string> post = text => Post(mobilea, "Microblog/Create", "microblogBody", text + " @移动乙[uid:1202]", "range", "AtUsers", "tenantTypeId", "User");
            Assert.Contains("分享成功", post(texts[0]));
            // Read at once, before the tests running beside this one push it off the first page.
            var first = Json(mobileb, "Mobile/Information/_ActivityListData").Single(n => ((string)n["Value"]["microblog"]?["body"] ?? "").StartsWith(texts[0] + " "));
            Assert.Equal("移动甲", (string)first["Value"]["user"]["Name"]);
            // The second post a second later: only the activities after the first post, so that
            // other tests' activities elsewhere in the stream play no part.
            System.Threading.Thread.Sleep(1100);
            Assert.Contains("分享成功", post(texts[1]));
            // The first post's activity Key becomes lastActivityId. Only activities after it
            // should be returned, so the second post must be present and the first absent.
            string newActivities = mobileb.GetStringAsync("Mobile/Information/_NewActivityListData?lastActivityId=" + (string)first["Key"]).Result;
            Assert.Contains(texts[1], newActivities);
            Assert.DoesNotContain(texts[0], newActivities);
            string notices = mobileb.GetStringAsync("Mobile/Information/_NoticeListData").Result;
            // At least two mention notices, one per post. The test uses >= so notices from other
            // posts do not fail it.
            Assert.True(Regex.Matches(notices, "移动甲 在分享中@了你").Count >= 2, notices);
            // The unhandled count must cover at least the two new notices.
            Assert.True((int)Json(mobileb, "Mobile/Information/_InfoCountData")["unhandledCount"] >= 2);
        }

        [Fact]
        public void OrganizationsAndTheEmotionLibraryComeAsData()
        {
            var zhangsan = SignIn("zhangsan");

            var organizations = Json(zhangsan, "Mobile/OrganizationListData");
            Assert.Contains("我的公司", organizations.Select(n => (string)n["Name"]));
            // The company entry must be present, and the list must hold at least two
            // organizations.
            Assert.True(organizations.Count() >= 2);

            // The library comes in groups, each with an emotions array; SelectMany flattens them
            // into one list.
            var emotions = Json(zhangsan, "Mobile/EmotionLibrary").SelectMany(n => n["emotions"]).ToList();
            Assert.Contains("[微笑]", emotions.Select(n => (string)n["text"]));
            Assert.Contains("[大哭]", emotions.Select(n => (string)n["text"]));
            // Assert.All would pass on an empty list, but the two Contains checks above already
            // require entries.
            Assert.All(emotions, n => Assert.StartsWith("/Content/Emotions/", (string)n["src"]));
        }

        [Fact]
        public void KnowledgeWikisDocumentsAndFavoritesOfABaseComeToTheMobileAsOnTheDesktop()
        {
            var admin = SignIn("admin", "Admin@123");
            // The company's root knowledge base id is read from the rootKBId= parameter on the KB
            // page.
            long companyKBId = long.Parse(Regex.Match(admin.GetStringAsync("KB").Result, @"rootKBId=(\d+)").Groups[1].Value);
            string kbName = CoreFixture.Unique("移动库");
            Assert.Contains("新建成功", Post(admin, "KB/_EditKB", "Id", "0", "ParentId", companyKBId.ToString(), "Name", kbName));
            // The new base's id is found by its name among the root's children; First throws if
            // the save did not add it.
            long kbId = (long)((JArray)Json(admin, "KB/_ZTreeChildKBs?parentId=" + companyKBId)).First(n => (string)n["name"] == kbName)["id"];
            string word = CoreFixture.Unique("mobileword");
            var wikiIds = new List<long>();
            foreach (string name in new[] { word + " 甲", word + " 乙" })
            {
                // Each wiki is saved as shared in the new base, with a body formed from its name.
                var response = admin.PostAsync("Wiki/Edit", new FormUrlEncodedContent(new Dictionary<string, string> { { "KBId", kbId.ToString() }, { "Name", name }, { "Body", name + " 正文" }, { "IsShared", "true" } })).Result;
                // The wiki's id is the last segment of the URI the response came from, so this
                // relies on the save ending at a URL that ends in the new wiki's id.
                long wikiId = long.Parse(response.RequestMessage.RequestUri.Segments.Last());
                wikiIds.Add(wikiId);
                Assert.Contains("收藏成功", Post(admin, "Favorite/_Favorite", "objectId", wikiId.ToString(), "tenantTypeId", "Wiki", "favoriteItemKey", "WikiFavorite"));
            }
            var file = new MultipartFormDataContent();
            var text = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(word + " text"));
            text.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
            file.Add(text, "file", word + ".txt");
            // Uploads one text file into the same base; the JSON answer gives the document id.
            long docId = (long)JObject.Parse(admin.PostAsync("Attachment/Upload?kbId=" + kbId, file).Result.Content.ReadAsStringAsync().Result)["id"];

            var kb = Json(admin, "KB/Mobile/KBDetailData?parentKBId=" + kbId);
            Assert.Equal(kbName, (string)kb["BreadcrumbModels"].Last["KBName"]);
            // The base's detail must list exactly the two wikis and the document. Each item has
            // WikiId or DocId, and both sides are sorted before comparing.
            Assert.Equal(wikiIds.Concat(new[] { docId }).OrderBy(n => n), kb["KnowledgeModels"].Select(n => (long)(n["WikiId"] ?? n["DocId"])).OrderBy(n => n));
            // A keyword search for the shared word must find all three items: two wikis and one
            // document.
            Assert.Equal(3, Json(admin, "KB/Mobile/KnowledgeListData?keyword=" + word)["KnowledgeModels"].Count());
            // Only this test's wikis are kept from the favorites list, since the administrator may
            // have favorited others.
            Assert.Equal(wikiIds.OrderBy(n => n), Json(admin, "KB/Mobile/FavoriteListData?tenantTypeId=Wiki").Select(n => (long)n["WikiId"]).Where(wikiIds.Contains).OrderBy(n => n));

            var wiki = Json(admin, "M/Wiki/" + wikiIds[0]);
            Assert.Equal(word + " 甲", (string)wiki["WikiName"]);
            // The wiki was favorited above, so its mobile view must report IsFavorited as true.
            Assert.True((bool)wiki["FavoriteItem"]["IsFavorited"]);
            Assert.Contains(word + " 甲", admin.GetStringAsync("Wiki/" + wikiIds[0]).Result);
            Assert.Equal(word + ".txt", (string)Json(admin, "KB/Mobile/DocDetailData?docId=" + docId)["Name"]);
        }

        [Fact]
        public void AMissingWikiOrDocumentGetsItsMessageOnTheMobile()
        {
            var zhangsan = SignIn("zhangsan");
            // Ids 1 are taken to be absent; each view then answers with its not-found message
            // instead of data.
            Assert.Equal("没有找到相关文章。", (string)Json(zhangsan, "KB/Mobile/WikiDetailData?wikiId=1")["MessageContent"]);
            Assert.Equal("没有找到相关文档。", (string)Json(zhangsan, "KB/Mobile/DocDetailData?docId=1")["MessageContent"]);
        }

        [Fact]
        public void ASharingMadeOnTheMobileFormShowsInItsMobileDetailWithTheUserItNotifies()
        {
            var mobilea = SignIn("mobilea");
            string body = CoreFixture.Unique("手机分享");
            // Unlike the quoted part names used elsewhere, these parts are added with plain names
            // through the collection initializer.
            var form = new MultipartFormDataContent { { new StringContent(body), "body" }, { new StringContent("1202"), "noticeUserIds" } };
            Assert.Contains("\"MessageType\":1", mobilea.PostAsync("Microblog/CreateInMobile", form).Result.Content.ReadAsStringAsync().Result);
            var mobileb = SignIn("mobileb");
            // Reads mobileb's notice URLs and keeps the microblog ones. It fetches each one's
            // mobile detail under the M prefix. The query is lazy, so fetching stops at the first
            // detail whose body matches.
            var detail = Json(mobileb, "Mobile/Information/_NoticeListData").Select(n => (string)n["Url"]).Where(n => n.StartsWith("/Microblog/Detail/"))
                .Select(n => Json(mobileb, "M" + n)["Microblog"]).First(n => (string)n["Body"] == body);
            Assert.Equal(body, (string)detail["Body"]);
            Assert.Equal("移动甲", (string)detail["Publisher"]["Name"]);
            // The notice list of the post must be exactly user 1202.
            Assert.Equal(new[] { 1202L }, detail["NoticeUsers"].Select(n => (long)n["Id"]));
            // A post id of 0 must give the not-found message.
            Assert.Contains("找不到相关的分享", mobilea.GetStringAsync("M/Microblog/Detail/0").Result);
        }

        [Fact]
        public void AReportsMobileDetailGivesItsBodyAuthorAndAuditorAndAMissingReportItsMessage()
        {
            var zhangsan = SignIn("zhangsan");
            string body = CoreFixture.Unique("移动日报");
            string day = DateTime.Today.AddDays(-20).ToString("yyyy-MM-dd");
            // A daily report dated 20 days ago, with user 3 (lisi) as auditor, so lisi can read it
            // below.
            Assert.Contains("提交成功", Post(zhangsan, "Report/_Create", "ReportType", "Daily", "DateOccured", day, "Body", body, "AuditorId_UserId", "3"));
            // The report's id is taken from the _Detail link whose text carries the same day in
            // month-and-day form.
            long id = long.Parse(Regex.Match(zhangsan.GetStringAsync("Report/_ReportList?reportType=Daily").Result, "_Detail\\?reportId=(\\d+)\">[^<]*" + DateTime.Today.AddDays(-20).ToString("MM月dd日")).Groups[1].Value);

            var lisi = SignIn("lisi");
            var detail = Json(lisi, "Report/Mobile/Detail?reportId=" + id);
            Assert.Equal(body, (string)detail["Body"]);
            Assert.Equal("张三", (string)detail["Author"]["Name"]);
            Assert.Equal("李四", (string)detail["Auditor"]["Name"]);
            Assert.Contains(body, lisi.GetStringAsync("Report/_Detail?reportId=" + id).Result);
            // A report id of 0 must give the not-found message.
            Assert.Contains("没有找到相关的日/周报", lisi.GetStringAsync("Report/Mobile/Detail?reportId=0").Result);
        }

        [Fact]
        public void TwoSchedulesShowInTheMobileListAndDetailAndAMissingOneGivesItsMessage()
        {
            var zhangsan = SignIn("zhangsan");
            var names = new[] { CoreFixture.Unique("移动晨会"), CoreFixture.Unique("移动复盘") };
            foreach (string name in names)
            {
                // Both schedules run two days from today, 10:00 to 11:00, with zhangsan in charge
                // and user 3 as member.
                Assert.Contains("创建成功", Post(zhangsan, "Schedule/CreateSchedule", "Id", "0", "Name", name, "DateTimeStart", Date(2, 10), "DateTimeEnd", Date(2, 11), "UserInCharge_UserId", "2", "memberIds_UserId", "3"));
            }

            // The list is grouped; it is flattened and filtered to this test's two names, so
            // exactly two must remain.
            var schedules = Json(zhangsan, "Schedule/Mobile/UserScheduleListData").SelectMany(n => n["schedules"]).Where(n => names.Contains((string)n["title"])).ToList();
            Assert.Equal(2, schedules.Count);

            // The detail is read by lisi, the member, and must give the same name and lisi as the
            // first member.
            var detail = Json(SignIn("lisi"), "M/Schedule/ScheduleDetail?scheduleId=" + schedules[0]["scheduleId"]);
            Assert.Equal((string)schedules[0]["title"], (string)detail["name"]);
            Assert.Equal("李四", (string)detail["members"][0]["Name"]);
            Assert.Contains("没有找到相关日程", zhangsan.GetStringAsync("M/Schedule/ScheduleDetail?scheduleId=0").Result);
        }

        [Fact]
        public void TwoTasksShowInTheMobileListAndDetail()
        {
            var zhangsan = SignIn("zhangsan");
            var names = new[] { CoreFixture.Unique("移动方案"), CoreFixture.Unique("移动评审") };
            foreach (string name in names)
            {
                // Both tasks run from today 9:00 to five days later 9:00, with user 2 in charge.
                Assert.Contains("创建成功", Post(zhangsan, "Task/_Create", "OwnerId", "2", "TenantTypeId", "User", "Name", name, "DateToStart", Date(0, 9), "DateToFinish", Date(5, 9), "UserIncharge_UserId", "2"));
            }

            // The Started list is filtered to this test's two names, so both must be listed there.
            var tasks = Json(zhangsan, "Task/Mobile/UserTaskListData?userId=2&status=Started")["Started"].Where(n => names.Contains((string)n["Title"])).ToList();
            Assert.Equal(2, tasks.Count);

            // The second task's detail from the mobile M route must match the list, and the
            // desktop _Detail must show the same title.
            var detail = Json(zhangsan, "M/Task/_Detail?taskId=" + tasks[1]["TaskId"]);
            Assert.Equal((string)tasks[1]["Title"], (string)detail["Title"]);
            Assert.Equal("张三", (string)detail["UserIncharge"]["Name"]);
            Assert.Contains((string)tasks[1]["Title"], zhangsan.GetStringAsync("Task/_Detail?taskId=" + tasks[1]["TaskId"]).Result);
        }
    }

    /// <summary>
    /// Colleagues and requests of mobilea, mobileb and mobilec (1201-1203, 移动甲乙丙), seeded by
    /// database/012_Brivivel.Mobile.sql for these jobs alone; the site indexes a user when the
    /// administrator saves it.
    /// </summary>
    public class MobileColleagueTests
    {
        [Fact]
        public void ColleaguesAreFoundByAWordOfTheirNamesAndRequestsToAUserComeToItsMobile()
        {
            // The three users seeded for these tests: 1201 mobilea, 1202 mobileb, 1203 mobilec.
            var ids = new long[] { 1201, 1202, 1203 };
            var admin = SignIn("admin", "Admin@123");
            // Also signs in to the administration, which the user edits below go through.
            Post(admin, "ControlPanel/Login", "UserName", "admin", "Password", "Admin@123");
            foreach (var id in ids)
            {
                // 'a' plus the offset from 1201 gives the user name, and the same offset picks the
                // character in "甲乙丙". For example, 1203 becomes mobilec with the name 移动丙.
                string name = "mobile" + (char)('a' + id - 1201);
                Assert.Contains("编辑用户成功", Post(admin, "Organization/OrganizationAdmin/_EditUser", "userId", id.ToString(), "UserName", name, "TrueName", "移动" + "甲乙丙"[(int)(id - 1201)], "NickName", name));
            }

            var mobilea = SignIn("mobilea");
            // The shared word is escaped because it is not ASCII.
            var found = MobileTests.Json(mobilea, "Mobile/ColleagueListData?pageIndex=1&keyword=" + Uri.EscapeDataString("移动"));
            // Sorted ids must equal exactly 1201, 1202, 1203, so no other user may match the word.
            Assert.Equal(ids, found.Select(n => (long)n["Id"]).OrderBy(n => n));
            // An empty keyword gives an empty body rather than a list.
            Assert.Equal("", mobilea.GetStringAsync("Mobile/ColleagueListData?pageIndex=1&keyword=").Result);

            // mobilea asks mobilec to be its superior, and mobileb below asks mobilec to be its
            // subordinate, so both requests land with mobilec.
            Assert.Contains("添加成功", Post(mobilea, "UserShip/AddUserShip", "invitationType", "UserShipAddSuperior", "userIds", "1203"));
            Assert.Contains("添加成功", Post(SignIn("mobileb"), "UserShip/AddUserShip", "invitationType", "UserShipAddSubordinate", "userIds", "1203"));
            var mobilec = SignIn("mobilec");
            var requests = MobileTests.Json(mobilec, "Mobile/Information/_RequestListData")["list"];
            // Exactly the two requests above, one of them carrying the reporting-relation wording.
            Assert.Equal(2, requests.Count());
            Assert.Contains(requests, n => ((string)n["content"]).Contains("请求把你设为TA的汇报对象"));
            // The request count in the information counts must agree with the list.
            Assert.Equal(2, (int)MobileTests.Json(mobilec, "Mobile/Information/_InfoCountData")["requestCount"]);
        }
    }
}
