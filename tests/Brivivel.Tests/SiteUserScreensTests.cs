/*
 * Integration tests that drive the running site over real HTTP and check its pages and JSON
 * replies for the seeded users. Each test opens one or more Browser instances, and each signs in
 * once in its constructor and then keeps its session cookie for every later request. Records a
 * test creates are keyed by Unique() values, so tests running side by side do not see each other's
 * data. Png, BigEndian and Chunk build a real PNG image in memory, so the image upload path gets a
 * file it can decode and resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The site's own screens of users (user, user-ship, message center, comments, favorites,
    /// attachments, search, activities) over HTTP, signed in as the seeded users.
    /// </summary>
    public class SiteUserScreensTests
    {
        /// <summary>
        /// Every Browser resolves its relative request paths against this address, so the paths in
        /// the tests have no leading host.
        /// </summary>
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>
        /// A minimal HTTP client with its own cookie jar, so two instances act as two separate
        /// signed-in users. Every call blocks on .Result, which keeps each test strictly
        /// sequential.
        /// </summary>
        private class Browser : IDisposable
        {
            private readonly HttpClient client;

            /// <summary>
            /// With followRedirects false, a test receives the 302 itself and can read its Location
            /// header instead of the page it points to.
            /// </summary>
            public Browser(string userName = null, string password = "User@123", bool followRedirects = true)
            {
                // The CookieContainer keeps the sign-in cookie set by Account/Login, and every
                // later request on this client sends it back.
                var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects };
                client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) };
                // Browsers name themselves; the download reads the name.
                client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0");
                // Signing in here means every method of a named Browser runs as that user. With no
                // name, the browser stays signed out.
                if (userName != null)
                {
                    Post("Account/Login", "UserName", userName, "Password", password);
                }
            }

            public HttpResponseMessage Get(string url)
            {
                return client.GetAsync(url).Result;
            }

            public string GetString(string url)
            {
                return Get(url).Content.ReadAsStringAsync().Result;
            }

            /// <summary>
            /// Takes alternating name, value pairs, so the count must be even. With an odd count,
            /// fields[i + 1] throws IndexOutOfRangeException on the last name.
            /// </summary>
            public HttpResponseMessage Post(string url, params string[] fields)
            {
                var values = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < fields.Length; i += 2)
                {
                    values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
                }
                return client.PostAsync(url, new FormUrlEncodedContent(values)).Result;
            }

            /// <summary>
            /// Parses the reply body as a JSON object, so it throws if the site answers with HTML
            /// or a redirect page instead.
            /// </summary>
            public JObject PostJson(string url, params string[] fields)
            {
                return JObject.Parse(Post(url, fields).Content.ReadAsStringAsync().Result);
            }

            /// <summary>
            /// Sends a single multipart part named file, which is the shape of a file input in a
            /// browser form.
            /// </summary>
            public HttpResponseMessage Upload(string url, string fileName, string contentType, byte[] content)
            {
                var form = new MultipartFormDataContent();
                var file = new ByteArrayContent(content);
                // Quoted and typed as browsers send them; Mono's form parser takes neither bare names nor
                // a part without a type.
                file.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = "\"file\"", FileName = "\"" + fileName + "\"" };
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
                form.Add(file);
                return client.PostAsync(url, form).Result;
            }

            public void Dispose()
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Builds a numeric id that is hard to repeat across runs. Ticks / 10000 is milliseconds, %
        /// 10^12 keeps the last twelve digits, and *10 plus a random digit adds one more. For
        /// example, 63800000000123 ms becomes 800000000123, then 8000000001237 with a random 7. Two
        /// calls in the same millisecond differ only in that digit.
        /// </summary>
        private static string Unique()
        {
            return (DateTime.UtcNow.Ticks / 10000 % 1000000000000 * 10 + new Random().Next(10)).ToString();
        }

        [Fact]
        public void APageOpenedSignedOutSendsToSignInAndSignInLandsOnIt()
        {
            // Redirects are not followed, so the 302 to the sign-in page and its returnUrl can be
            // checked directly.
            using (var browser = new Browser(followRedirects: false))
            {
                var asked = browser.Get("MessageCenter/_MessageCenter?initMenu=request");
                Assert.Equal(HttpStatusCode.Found, asked.StatusCode);
                string login = asked.Headers.Location.ToString();
                // The address asked for comes back percent-encoded in returnUrl, with lower-case
                // hex. The comparison ignores case, so upper-case escapes also pass.
                Assert.Contains("returnUrl=%2fMessageCenter%2f_MessageCenter%3finitMenu%3drequest", login, StringComparison.OrdinalIgnoreCase);

                Assert.Equal(HttpStatusCode.OK, browser.Get(login).StatusCode);
                var signedIn = browser.Post("Account/Login", "UserName", "zhangsan", "Password", "User@123");
                Assert.EndsWith("/MessageCenter/_MessageCenter?initMenu=request", signedIn.Headers.Location.ToString());
            }

            // An address outside the site is not followed after sign-in.
            using (var browser = new Browser(followRedirects: false))
            {
                // Opening the sign-in page with an off-site returnUrl sets up the next login. The
                // assertion then checks that the redirect after sign-in leaves that host out.
                browser.Get("Account/Login?returnUrl=" + WebUtility.UrlEncode("http://example.com/"));
                var signedIn = browser.Post("Account/Login", "UserName", "zhangsan", "Password", "User@123");
                Assert.DoesNotContain("example.com", signedIn.Headers.Location.ToString());
            }
        }

        [Fact]
        public void ProfilesAndCardsShowTheirUserAndOnlyTheUserOrAnAdministratorChangesTheSkin()
        {
            using (var browser = new Browser("zhangsan"))
            {
                Assert.Contains("张三", browser.GetString("User/_Profile?userId=2"));
                Assert.Contains("李四", browser.GetString("User/_UserCard?userId=3"));
                Assert.Contains("lisi", browser.GetString("User/_UserDetail?userId=3"));

                // A MessageType of 1 marks success when the user changes their own skin. User 3 is
                // another user, so the same call for user 3 gets the failure message.
                Assert.Equal(1, (int)browser.PostJson("User/_ChangeSkin", "userId", "2", "featuredImageId", "0")["MessageType"]);
                Assert.Equal("更换失败", (string)browser.PostJson("User/_ChangeSkin", "userId", "3", "featuredImageId", "0")["MessageContent"]);
            }
        }

        [Fact]
        public void AUserAddsASuperiorSeesItInTheUserShipAndDeletesIt()
        {
            using (var browser = new Browser("lisi"))
            {
                // lisi is user 3 and asks for user 1 as superior. An empty organizationIds leaves
                // only the listed user to add.
                var added = browser.PostJson("UserShip/AddUserShip", "invitationType", "UserShipAddSuperior", "userIds", "1", "organizationIds", "");
                Assert.Equal("添加成功", (string)added["message"]);
                Assert.Contains("\"uId\":1", browser.GetString("UserShip/UserShip?userId=3"));
                Assert.Contains("1", browser.GetString("UserShip/GetUserShipMemberIds?userId=3").Split(','));

                Assert.Equal("删除成功", (string)browser.PostJson("UserShip/DeleteUserShip", "userId", "1")["MessageContent"]);
                Assert.DoesNotContain("1", browser.GetString("UserShip/GetUserShipMemberIds?userId=3").Split(','));

                // No user given: nothing is added.
                Assert.Equal("添加失败", (string)browser.PostJson("UserShip/AddUserShip", "invitationType", "UserShipAddSuperior", "userIds", "")["MessageContent"]);
            }
        }

        [Fact]
        public void ARequestReachesItsReceiverWhoAcceptsItAndTheSenderGetsANoticeToHandle()
        {
            using (var sender = new Browser("zhangsan"))
            using (var receiver = new Browser("admin", "Admin@123"))
            {
                // Removes any earlier relationship with user 1 first, so the following add creates
                // a new request for the admin instead of finding one already there.
                sender.PostJson("UserShip/DeleteUserShip", "userId", "1");
                sender.PostJson("UserShip/AddUserShip", "invitationType", "UserShipAddSuperior", "userIds", "1");

                string requests = receiver.GetString("MessageCenter/_RequestList");
                // Captures the id of the request element that is directly followed by the sender
                // span with zhangsan's display name. If nothing matches, Groups[1].Value is an
                // empty string, which NotEmpty then rejects.
                string requestId = Regex.Match(requests, "data-request-id=\"(\\d+)\">\\s*<span class=\"request-sender\">张三").Groups[1].Value;
                Assert.NotEmpty(requestId);

                // Only the receiver handles a request; another user is sent to the no-permission page.
                Assert.Contains("/SystemMessage", sender.Post("MessageCenter/_AcceptRequest", "requestId", requestId).RequestMessage.RequestUri.ToString());
                Assert.Equal("处理成功", (string)receiver.PostJson("MessageCenter/_AcceptRequest", "requestId", requestId)["MessageContent"]);

                string notices = sender.GetString("MessageCenter/_NoticeList");
                // First() takes the first notice id in the list and throws if the list has none.
                string noticeId = Regex.Matches(notices, "name=\"noticeId\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).First();
                Assert.Contains("已成为了你的汇报对象", notices);
                Assert.Equal("操作成功", (string)sender.PostJson("MessageCenter/_SetNoticeHandled", "noticeId", noticeId)["MessageContent"]);
                // A notice marked as handled drops out of the list, so its hidden input value no
                // longer appears.
                Assert.DoesNotContain("value=\"" + noticeId + "\"", sender.GetString("MessageCenter/_NoticeList"));

                Assert.Contains("消息中心", sender.GetString("MessageCenter/_MessageCenter"));
                // Removes the relationship again, so later runs and other tests start without it.
                sender.PostJson("UserShip/DeleteUserShip", "userId", "1");
            }
        }

        [Fact]
        public void RemindersAreSetListedByTheirObjectAndDeletedAndOneWithoutAnObjectIsRefused()
        {
            using (var browser = new Browser("lisi"))
            {
                string name = "提醒的日程 " + Unique(), day = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");
                browser.Post("Schedule/CreateSchedule", "Id", "0", "Name", name, "DateTimeStart", day + " 10:00", "DateTimeEnd", day + " 11:00", "UserInCharge_UserId", "3");
                // The schedule's name carries a Unique() suffix, so the "id" then "title" pattern
                // in the JSON matches only the schedule created just above.
                string scheduleId = Regex.Match(browser.Post("Schedule/GetSchedules", "startDate", day, "endDate", day, "memberIds", "3").Content.ReadAsStringAsync().Result, "\"id\":(\\d+),\"title\":\"" + name + "\"").Groups[1].Value;
                // A reminder linked to that schedule is accepted, with MessageType 1. The list
                // then shows it with a link to the schedule's detail page.
                Assert.Equal(1, (int)browser.PostJson("MessageCenter/Reminder", "tenantId", scheduleId, "tenantTypeId", "Schedule", "dateTime", day + " 10:00", "reminderType", "None")["MessageType"]);
                string list = browser.GetString("MessageCenter/_ReminderList");
                Assert.Contains("日程 <a href=\"/Schedule/ScheduleDetail?scheduleId=" + scheduleId + "\">" + name + "</a>", list);

                // tenantId 0 names no object, and the site answers with MessageType -1.
                Assert.Equal(-1, (int)browser.PostJson("MessageCenter/Reminder", "tenantId", "0", "tenantTypeId", "User", "dateTime", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd HH:mm"), "reminderType", "None")["MessageType"]);

                // The lazy [\s\S]*? stops at the first reminderId input after the unique name, so
                // the id belongs to this reminder's row and not to a later one.
                string reminderId = Regex.Match(list, name + "[\\s\\S]*?name=\"reminderId\" value=\"(\\d+)\"").Groups[1].Value;
                Assert.Equal("删除成功", (string)browser.PostJson("MessageCenter/DeleteReminder", "reminderId", reminderId)["MessageContent"]);
                Assert.DoesNotContain(name, browser.GetString("MessageCenter/_ReminderList"));
            }
        }

        [Fact]
        public void CommentsAreCreatedListedRepliedToAndDeletedAndAnEmptyReplyIsRefused()
        {
            using (var browser = new Browser("zhangsan"))
            {
                // A fresh reference id gives this test a comment thread of its own, so the counts
                // below include only its comments.
                string referenceId = Unique();
                string[] reference = { "ReferenceId", referenceId, "ReferenceTenantTypeId", "User", "ReferenceOwnerId", "2" };
                string first = browser.Post("Comment/Create", reference.Concat(new[] { "Body", "第一条评论" }).ToArray()).Content.ReadAsStringAsync().Result;
                browser.Post("Comment/Create", reference.Concat(new[] { "Body", "第二条评论" }).ToArray());
                string commentId = Regex.Match(first, "data-comment-id=\"(\\d+)\"").Groups[1].Value;
                Assert.Contains("第一条评论", first);

                var reply = browser.PostJson("Comment/Reply", "commentId", commentId, "body", "回复第一条");
                Assert.Equal("回复第一条", (string)reply["MessageContent"]);
                // A reply with an empty body is refused, and the message says why.
                Assert.Equal("请输入回复内容！", (string)browser.PostJson("Comment/Reply", "commentId", commentId, "body", "")["MessageContent"]);

                string list = browser.GetString("Comment/List?referenceId=" + referenceId + "&referenceTenantTypeId=User");
                // Three comments: the two created above plus the one accepted reply. The refused
                // empty reply is not counted.
                Assert.Contains("共 3 条评论", list);
                Assert.Contains("第二条评论", list);
                Assert.Contains("第二条评论", browser.GetString("Comment/Show?referenceId=" + referenceId + "&referenceOwnerId=2&referenceTenantTypeId=User"));

                Assert.Equal("删除成功", (string)browser.PostJson("Comment/Delete", "id", commentId)["MessageContent"]);
                // Deleting the same id a second time finds nothing, and the site says so instead
                // of failing.
                Assert.Equal("找不到对应的评论", (string)browser.PostJson("Comment/Delete", "id", commentId)["MessageContent"]);
                Assert.DoesNotContain("第一条评论", browser.GetString("Comment/List?referenceId=" + referenceId + "&referenceTenantTypeId=User"));
            }
        }

        [Fact]
        public void FavoritesAreAddedListedAndCancelled()
        {
            using (var browser = new Browser("lisi"))
            {
                // Appending a digit gives a second object id that is different from the first and
                // still unique to this run.
                string first = Unique(), second = first + "1";
                Assert.Equal("收藏成功", (string)browser.PostJson("Favorite/_Favorite", "objectId", first, "tenantTypeId", "User", "favoriteItemKey", "")["MessageContent"]);
                Assert.Equal("收藏成功", (string)browser.PostJson("Favorite/_Favorite", "objectId", second, "tenantTypeId", "User", "favoriteItemKey", "")["MessageContent"]);
                string list = browser.GetString("Favorite/_FavoriteList");
                Assert.Contains("value=\"" + first + "\"", list);
                Assert.Contains("value=\"" + second + "\"", list);

                // The same call on an object that is already a favorite removes it, so this
                // endpoint toggles the favorite state.
                Assert.Equal("取消收藏成功", (string)browser.PostJson("Favorite/_Favorite", "objectId", first, "tenantTypeId", "User", "favoriteItemKey", "")["MessageContent"]);
                list = browser.GetString("Favorite/_MyFavorites");
                Assert.DoesNotContain("value=\"" + first + "\"", list);
                Assert.Contains("value=\"" + second + "\"", list);
            }
        }

        /// <summary>
        /// Builds a width × height PNG filled with solid red as 8-bit RGB. Each row is one filter
        /// byte 0 (no filter) followed by width × 3 colour bytes. For 400 × 300 that is 300 × 1201
        /// = 360300 raw bytes before compression.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            var raw = new List<byte>();
            for (int y = 0; y < height; y++)
            {
                raw.Add(0);
                for (int x = 0; x < width; x++) { raw.AddRange(new byte[] { 255, 0, 0 }); }
            }
            byte[] compressed;
            using (var output = new System.IO.MemoryStream())
            {
                // The IDAT data must be a zlib stream: a two-byte header, raw deflate data, then
                // an Adler-32 checksum. DeflateStream writes only the middle part.
                output.Write(new byte[] { 0x78, 0x01 }, 0, 2);
                // leaveOpen is true because disposing the DeflateStream flushes its last block,
                // and the checksum must still be written to output after that.
                using (var deflate = new System.IO.Compression.DeflateStream(output, System.IO.Compression.CompressionMode.Compress, true))
                {
                    deflate.Write(raw.ToArray(), 0, raw.Count);
                }
                // Adler-32 of the uncompressed bytes. a is 1 plus the running byte sum and b is
                // the running sum of a, both mod 65521, and b goes in the high 16 bits.
                uint a = 1, b = 0;
                foreach (byte value in raw) { a = (a + value) % 65521; b = (b + a) % 65521; }
                output.Write(BigEndian((b << 16) | a), 0, 4);
                compressed = output.ToArray();
            }
            var png = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            var header = new List<byte>();
            header.AddRange(BigEndian((uint)width));
            header.AddRange(BigEndian((uint)height));
            // Bit depth 8, colour type 2 (RGB), then deflate compression, standard filtering and
            // no interlacing, as IHDR requires.
            header.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            png.AddRange(Chunk("IHDR", header.ToArray()));
            png.AddRange(Chunk("IDAT", compressed));
            png.AddRange(Chunk("IEND", new byte[0]));
            return png.ToArray();
        }

        /// <summary>
        /// PNG stores every integer most-significant byte first, whatever the byte order of the
        /// machine.
        /// </summary>
        private static byte[] BigEndian(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Frames one PNG chunk: a 4-byte length of the data only, the type and the data, then a
        /// CRC-32 computed over the type and the data, leaving out the length.
        /// </summary>
        private static IEnumerable<byte> Chunk(string type, byte[] data)
        {
            byte[] typeAndData = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte value in typeAndData)
            {
                crc ^= value;
                // Bitwise CRC-32 with the reflected polynomial 0xEDB88320. The register starts at
                // all ones and is inverted once more at the end.
                for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            }
            return BigEndian((uint)data.Length).Concat(typeAndData).Concat(BigEndian(crc ^ 0xFFFFFFFF));
        }

        [Fact]
        public void FilesAreUploadedShownInTheirSizesDownloadedAndDeletedAndARefusedTypeIsNot()
        {
            using (var browser = new Browser("zhangsan"))
            {
                string text = "附件内容 " + Unique();
                var document = JObject.Parse(browser.Upload("Attachment/Upload", "note.txt", "text/plain", System.Text.Encoding.UTF8.GetBytes(text)).Content.ReadAsStringAsync().Result);
                // Asks for the image media type, so the reply includes thumbImageUrl and
                // detailUrl.
                var image = JObject.Parse(browser.Upload("Attachment/Upload?mediaType=Image", "red.png", "image/png", Png(400, 300)).Content.ReadAsStringAsync().Result);
                Assert.Equal("note.txt", (string)document["name"]);
                Assert.Equal("Image", (string)image["mediaType"]);

                byte[] small = browser.Get((string)image["thumbImageUrl"]).Content.ReadAsByteArrayAsync().Result;
                // Bytes 16 to 23 of a PNG are the IHDR width and height, after the 8-byte
                // signature and the 4-byte length and 4-byte type. The 400 × 300 source scaled to
                // width 100 keeps its 4:3 ratio, so the height is 75.
                Assert.Equal(new byte[] { 0, 0, 0, 100, 0, 0, 0, 75 }, small.Skip(16).Take(8).ToArray());
                Assert.Contains("Medium (300×300)", browser.GetString((string)image["detailUrl"]));

                // JToken concatenation writes the id as text. The downloaded body must match the
                // uploaded text exactly, and the header carries the file name.
                var download = browser.Get("Attachment/Download?attachmentIds=" + document["id"]);
                Assert.Equal(text, download.Content.ReadAsStringAsync().Result);
                Assert.Contains("note.txt", download.Content.Headers.ContentDisposition.ToString());

                // A name with no extension must survive the upload and come back quoted in
                // Content-Disposition.
                var plain = JObject.Parse(browser.Upload("Attachment/Upload", "README", "text/plain", System.Text.Encoding.UTF8.GetBytes(text)).Content.ReadAsStringAsync().Result);
                Assert.Equal("README", (string)plain["name"]);
                Assert.Contains("\"README\"", browser.Get("Attachment/Download?attachmentIds=" + plain["id"]).Content.Headers.ContentDisposition.ToString());

                var refused = browser.Upload("Attachment/Upload", "run.exe", "application/octet-stream", new byte[] { 0x4D, 0x5A });
                // An executable name is rejected with status 500, and the body gives the refusal
                // message.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
                Assert.Contains("不允许上传类型为", refused.Content.ReadAsStringAsync().Result);

                Assert.Equal("删除文件成功", (string)browser.PostJson("Attachment/_Delete", "id", (string)document["id"])["MessageContent"]);
                // Once deleted, the download redirects to the 404 page, and the followed redirect
                // shows that in the final RequestUri.
                Assert.EndsWith("/Error/404", browser.Get("Attachment/Download?attachmentIds=" + document["id"]).RequestMessage.RequestUri.ToString());
            }
        }

        [Fact]
        public void AnIndexedUserIsFoundByTheQuickSearchAndNoKeywordFindsNobody()
        {
            using (var browser = new Browser("admin", "Admin@123"))
            {
                // Saving a user indexes it (the seeded users are not indexed until then).
                browser.PostJson("User/_ChangeSkin", "userId", "3", "featuredImageId", "0");

                // The keyword is not ASCII, so it is URL-encoded. An empty keyword gives the
                // no-users page instead of every user.
                Assert.Contains("lisi", browser.GetString("Search/_UserQuickSearch?keyword=" + WebUtility.UrlEncode("李")));
                Assert.Contains("没有找到用户", browser.GetString("Search/_UserQuickSearch?keyword="));
            }
        }

        [Fact]
        public void TheActivityStreamShowsTheUsersActivitiesAndOnlyTheNewerOnesAsNew()
        {
            using (var browser = new Browser("zhangsan"))
            {
                string older = "较早的分享 " + Unique(), newer = "较新的分享 " + Unique();
                browser.Post("Microblog/Create", "microblogBody", older, "range", "AllUsers", "tenantTypeId", "User");
                // Read at once: the first page holds ten activities, and the tests running beside
                // this one make more.
                string stream = browser.GetString("Activity/_Activities?ownerTenantTypeId=User");
                // The negative lookahead stops the capture from crossing into another activity
                // element. The id is taken from the element whose own text contains the older
                // post.
                string olderId = Regex.Match(stream, "data-activity-id=\"(\\d+)\"((?!data-activity-id)[\\s\\S])*" + older).Groups[1].Value;
                Assert.NotEmpty(olderId);
                // Newer means modified in a later second (the times are stored to the second).
                System.Threading.Thread.Sleep(1100);
                browser.Post("Microblog/Create", "microblogBody", newer, "range", "AllUsers", "tenantTypeId", "User");

                // Only activities newer than lastActivityId come back. The one-second sleep above
                // makes the newer post fall in a later stored second.
                string newActivities = browser.GetString("Activity/_NewActivities?ownerTenantTypeId=User&lastActivityId=" + olderId);
                Assert.Contains(newer, newActivities);
                Assert.DoesNotContain(older, newActivities);
            }
        }

        [Fact]
        public void AnActivityShowsItsItemThroughTheWidgetOfItsKey()
        {
            using (var browser = new Browser("zhangsan"))
            {
                string body = "动态里的分享 " + Unique();
                Assert.Contains("分享成功", browser.Post("Microblog/Create", "microblogBody", body, "range", "AllUsers", "tenantTypeId", "User").Content.ReadAsStringAsync().Result);
                // The stream for owner 2 renders each activity through its item widget, so the new
                // post's body appears in it.
                string stream = browser.GetString("Activity/_MoreActivities?ownerTenantTypeId=User&ownerId=2");
                Assert.Contains(body, stream);
            }
        }

        [Fact]
        public void AFavoriteShowsItsItemThroughTheWidgetOfItsKey()
        {
            using (var zhangsan = new Browser("zhangsan"))
            using (var lisi = new Browser("lisi"))
            {
                string body = "收藏的分享 " + Unique();
                // The reply's id is the new post's id, and the other user then adds it as a
                // favorite under its own tenant type and item key.
                string id = (string)zhangsan.PostJson("Microblog/Create", "microblogBody", body, "range", "AllUsers", "tenantTypeId", "User")["id"];
                Assert.Equal("收藏成功", (string)lisi.PostJson("Favorite/_Favorite", "objectId", id, "tenantTypeId", "Microblog", "favoriteItemKey", "MicroblogFavorite")["MessageContent"]);
                Assert.Contains(body, lisi.GetString("Favorite/_FavoriteList"));
            }
        }
    }
}
