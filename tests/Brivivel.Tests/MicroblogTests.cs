/*
 * Exercises the microblog over HTTP as signed-in clients. Each test makes its own post through
 * Microblog/Create or Microblog/CreateInMobile. It gets the new post's id from the JSON answer or
 * from a notice link. It then checks the pages that other actions render: notices, the detail
 * page, the topic page, the share list and attachments. No state is shared in memory; everything
 * rests on server data and the accounts zhangsan (user 2) and lisi (user 3). The assertions match
 * raw HTML or JSON text, so a change in markup or wording breaks them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// The microblog (011) over HTTP against the site that test.sh starts: zhangsan (user 2) posts,
    /// lisi (user 3) is the second user.
    /// </summary>
    public class MicroblogTests
    {
        /// <summary>
        /// Used only where a test needs a client of its own that does not follow redirects; every
        /// other client comes from SignIn.
        /// </summary>
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>
        /// Makes a post visible to all users and gives its id, which the other tests use to build
        /// Detail and forward URLs.
        /// </summary>
        private static long Create(HttpClient client, string body)
        {
            string answer = Post(client, "Microblog/Create", "microblogBody", body, "range", "AllUsers", "tenantTypeId", "User");
            // Takes the first "id":digits in the answer, so an answer containing "id":57 gives 57.
            // If the post is refused, no id is found, Groups[1].Value is empty and long.Parse
            // throws, so the test fails here rather than later.
            return long.Parse(Regex.Match(answer, "\"id\":(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void ASecondUserNamedInAPostGetsTheNotice()
        {
            var zhangsan = SignIn("zhangsan");
            Create(zhangsan, CoreFixture.Unique("plain"));
            // The @李四[uid:3] token names user 3 in the body; that mention is what should put a
            // notice in lisi's list.
            long id = Create(zhangsan, CoreFixture.Unique("hello") + " @李四[uid:3]");

            string notices = SignIn("lisi").GetStringAsync("MessageCenter/_NoticeList").Result;

            Assert.Contains("张三 在分享中@了你", notices);
            // The closing quote after the id pins the link to this post, so a notice for post 570
            // cannot satisfy a check for post 57.
            Assert.Contains("/Microblog/Detail/" + id + "'", notices);
        }

        [Fact]
        public void APostLinksEachAddressOnceAlsoWhenOneBeginsAnother()
        {
            var zhangsan = SignIn("zhangsan");
            // The first address is the start of the second. The two assertions check that each
            // address becomes its own whole anchor, and that the longer one is not cut short at
            // the end of the shorter.
            long id = Create(zhangsan, "http://example.test/ http://example.test/page " + CoreFixture.Unique("links"));
            string page = zhangsan.GetStringAsync("Microblog/Detail/" + id).Result;
            Assert.Contains("<a href=\"http://example.test/page\" target=\"_blank\">http://example.test/page</a>", page);
            Assert.Contains("<a href=\"http://example.test/\" target=\"_blank\">http://example.test/</a>", page);
        }

        [Fact]
        public void ATopicListsThePostThatNamesIt()
        {
            var zhangsan = SignIn("zhangsan");
            string topic = CoreFixture.Unique("topic");
            string text = CoreFixture.Unique("under");
            long id = Create(zhangsan, text + " #" + topic + "#");

            string detail = zhangsan.GetStringAsync("Microblog/Detail/" + id).Result;
            // Finds the topic link by its anchor text #topic# in the detail page and captures only
            // the path.
            string topicUrl = Regex.Match(detail, "data-href='(/Microblog/Topic/\\d+)'[^>]*>#" + topic + "#").Groups[1].Value;
            // The leading slash is trimmed because a rooted path would resolve from the host root
            // and drop any path in the client's base address. The page is read as lisi, a user
            // other than the author.
            string page = SignIn("lisi").GetStringAsync(topicUrl.TrimStart('/')).Result;

            Assert.Contains("#" + topic + "#</h1>", page);
            Assert.Contains(text, page);
        }

        [Fact]
        public void AForwardShowsOnTheUsersShareActivities()
        {
            var zhangsan = SignIn("zhangsan");
            long id = Create(zhangsan, CoreFixture.Unique("original"));
            string body = CoreFixture.Unique("forward");

            // Both forwardedId and originalId are the same post, because the post forwarded here
            // is itself the original.
            Assert.Contains("转发成功", Post(zhangsan, "Microblog/_Forward", "forwardBody", body, "dialogRange", "AllUsers", "forwardedId", id.ToString(), "originalId", id.ToString()));

            string shares = "";
            // Collects pages of zhangsan's share list until the forward's body shows up. It stops
            // early on a page without the next-page text, and at the latest after page 99.
            for (int pageIndex = 1; pageIndex < 100 && !shares.Contains(body); pageIndex++)
            {
                string page = zhangsan.GetStringAsync("Microblog/_UserShareActivitiesList?ownerId=2&pageIndex=" + pageIndex).Result;
                shares += page;
                if (!page.Contains("下一页"))
                    break;
            }
            Assert.Contains(body, shares);
            // The original is new, so this single forward should make its forward count exactly 1.
            Assert.Contains("转发(1)", zhangsan.GetStringAsync("Microblog/Detail/" + id).Result);
        }

        [Fact]
        public void AnEmptyPostIsRefused()
        {
            // An empty microblogBody should come back with the empty-content message and not an
            // id.
            string answer = Post(SignIn("zhangsan"), "Microblog/Create", "microblogBody", "", "range", "AllUsers", "tenantTypeId", "User");

            Assert.Contains("内容不能为空", answer);
        }

        [Fact]
        public void AMobilePostCarriesItsAttachmentAndNoticedUser()
        {
            var zhangsan = SignIn("zhangsan");
            string body = CoreFixture.Unique("mobile");
            var form = new MultipartFormDataContent();
            // Quoted names, as browsers send them (Mono's form parser reads only those).
            form.Add(new StringContent(body), "\"body\"");
            // Notices user 3 (lisi), who later reads the notice that leads back to this post.
            form.Add(new StringContent("3"), "\"noticeUserIds\"");
            var file = new ByteArrayContent(new byte[] { 104, 105 });
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
            // The part has both a field name and a file name; note.txt is the name checked on the
            // attachment later.
            form.Add(file, "\"file\"", "\"note.txt\"");
            // An answer containing "MessageType":1 is taken as success. The answer is not parsed
            // for an id.
            Assert.Contains("\"MessageType\":1", zhangsan.PostAsync("Microblog/CreateInMobile", form).Result.Content.ReadAsStringAsync().Result);

            string notices = SignIn("lisi").GetStringAsync("MessageCenter/_NoticeList").Result;
            // The mobile answer gives no id, so the post's id is read from the first notice in
            // lisi's list that matches this wording and link.
            string id = Regex.Match(notices, "张三 给你发送了通知，<a href='javascript:;' data-href='/Microblog/Detail/(\\d+)'").Groups[1].Value;
            string attachments = zhangsan.GetStringAsync("Microblog/_MicroblogAttachmentShow?microblogId=" + id).Result;

            // Captures the attachment's path from the attachment view of this post. The path is
            // trimmed on the next line for the same base-address reason as the topic URL.
            string link = Regex.Match(attachments, "文件：<a href=\"(/Attachment/\\d+)\"").Groups[1].Value;
            Assert.Contains("note.txt", zhangsan.GetStringAsync(link.TrimStart('/')).Result);
            // The attachment view also names the noticed user, which shows noticeUserIds was
            // stored with the post.
            Assert.Contains("李四", attachments);
        }

        [Fact]
        public void TheMobileFormSharesWithNoFileChosen()
        {
            var zhangsan = SignIn("zhangsan");
            // Twice: the first empty part of a day once took the place of the day's folder.
            for (int i = 0; i < 2; i++)
            {
                var form = new MultipartFormDataContent();
                form.Add(new StringContent(CoreFixture.Unique("mobilenofile")), "\"body\"");
                // An empty noticeUserIds part, so this post notifies nobody.
                form.Add(new StringContent(""), "\"noticeUserIds\"");
                // The empty part a browser sends for a file input left empty.
                var file = new ByteArrayContent(new byte[0]);
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                // An empty file name and zero bytes, matching what is sent for an unused file
                // input.
                form.Add(file, "\"file\"", "\"\"");
                Assert.Contains("\"MessageType\":1", zhangsan.PostAsync("Microblog/CreateInMobile", form).Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void AUsersSharesListNewestFirst()
        {
            var zhangsan = SignIn("zhangsan");
            string older = CoreFixture.Unique("older"), newer = CoreFixture.Unique("newer");
            Create(zhangsan, older);
            Create(zhangsan, newer);
            // Only the first page is read; both posts were just made, so both are expected on it.
            string list = zhangsan.GetStringAsync("Microblog/_UserShareActivitiesList?ownerId=2").Result;
            // The newer post must appear and must come before the older one. If the older one is
            // missing, IndexOf gives -1 and the check fails. For example, newer at 120 and older
            // at 480 passes.
            Assert.True(list.IndexOf(newer, StringComparison.Ordinal) >= 0 && list.IndexOf(newer, StringComparison.Ordinal) < list.IndexOf(older, StringComparison.Ordinal));
        }

        [Fact]
        public void OnlyTheAuthorDeletesAPost()
        {
            var zhangsan = SignIn("zhangsan");
            long id = Create(zhangsan, CoreFixture.Unique("delete"));

            // lisi's delete answer is ignored; what matters is that the post still opens with
            // status 200 afterwards.
            Post(SignIn("lisi"), "Microblog/_DeleteMicroblog", "microblogId", id.ToString());
            Assert.Equal(HttpStatusCode.OK, zhangsan.GetAsync("Microblog/Detail/" + id).Result.StatusCode);

            Assert.Contains("删除成功", Post(zhangsan, "Microblog/_DeleteMicroblog", "microblogId", id.ToString()));
            // A new client with redirects turned off, so that a missing post answering with a
            // redirect shows as a non-OK status instead of the page it leads to. Its empty cookie
            // container means it must sign in again on the next line.
            var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(siteUrl) };
            Post(client, "Account/Login", "UserName", "zhangsan", "Password", "User@123");
            Assert.NotEqual(HttpStatusCode.OK, client.GetAsync("Microblog/Detail/" + id).Result.StatusCode);
        }
    }
}
