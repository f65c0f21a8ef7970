/*
 * Drives the control panel over HTTP as a browser would, with one signed-in client per account,
 * and checks the text and markup each page or action returns. Most tests create items under
 * generated names, read their ids back from list pages with IdAfter and delete them, so reruns
 * against the same site do not collide. Tests that change shared settings, point values or
 * permissions save the old values first and restore them in a finally block. A small SMTP listener
 * on a loopback port stands in for a mail host, so outbox tests can see the message the site
 * sends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// The control panel (005) over HTTP, signed in at its own sign-in as the administrator.
    /// Saving the company base's permissions passes them down to every inheriting base, so these
    /// tests do not run beside KnowledgeBaseTests, which sets a child base's own.
    /// </summary>
    [Collection("Knowledge permissions")]
    public class ControlPanelTests
    {
        /// <summary>
        /// Used only at the end of the first test, for a client that is not signed in.
        /// </summary>
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>
        /// Defaults to the panel's own sign-in page. Account tests pass "Account/Login" to sign in
        /// on the public site instead.
        /// </summary>
        private static HttpClient SignIn(string userName, string password, string path = "ControlPanel/Login")
        {
            return Site.SignIn(userName, password, path);
        }

        private static HttpClient Admin()
        {
            return SignIn("admin", "Admin@123");
        }

        /// <summary>
        /// Takes the first 8 hex digits of a new GUID. For example, "标签" becomes something like
        /// "标签3f9a0c1b". Names like this rarely repeat across runs and contain no regex
        /// metacharacters, so later patterns can embed them unescaped.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Finds the first place the text appears, then takes the first "idName=digits" after it.
        /// On "…cpab12@x…outboxId=42…" with idName "outboxId" it returns 42. The id link must come
        /// after the name in the markup. If no id follows, Parse gets an empty string and throws.
        /// </summary>
        private static long IdAfter(string page, string text, string idName)
        {
            int at = page.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, text + " not listed");
            return long.Parse(Regex.Match(page.Substring(at), idName + "=(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void TheAdministratorSignsInToTheHomeWithItsChartsAndOthersAreRefused()
        {
            using (var admin = Admin())
            {
                // The home page must show both chart captions and a link into tag management.
                string home = Get(admin, "ControlPanel");
                Assert.Contains("知识增长趋势", home);
                Assert.Contains("统计单位：日", home);
                Assert.Contains("ControlPanel/Operation/ManageTags", home);
            }
            // The non-administrator is signed in through the panel's login path, which is what the
            // refusal below is about.
            using (var user = SignIn("zhangsan", "User@123"))
            {
                // Posting the panel login again returns its refusal message for this account.
                Assert.Contains("没有进入后台的权限", Post(user, "ControlPanel/Login", "UserName", "zhangsan", "Password", "User@123"));
                // The home content must stay hidden even though the client holds a session.
                Assert.DoesNotContain("知识增长趋势", Get(user, "ControlPanel/Home"));
            }
            // A fresh client with no cookies checks the message for a wrong password.
            using (var client = new HttpClient { BaseAddress = new Uri(siteUrl) })
                Assert.Contains("用户名密码不匹配", Post(client, "ControlPanel/Login", "UserName", "admin", "Password", "wrong"));
        }

        [Fact]
        public void TheSiteNameSavedInSettingsIsTheSiteTitle()
        {
            string name = Unique("站点");
            using (var admin = Admin())
            {
                try
                {
                    // The form fields go to Post as alternating names and values. The settings
                    // form requires all four fields even though the test only changes the name.
                    Assert.Contains("保存成功", Post(admin, "ControlPanel/Settings/SiteSettings", "SiteName", name, "SiteDescription", "d", "MetaKeywords", "k", "EnableComment", "true"));
                    // The page title ends with "- name", so the saved name must reach the public
                    // home's title tag.
                    Assert.Contains("- " + name + "</title>", Get(admin, "Home"));
                }
                finally
                {
                    // Restores the name even if an assertion above failed, because other tests and
                    // runs share the settings.
                    Post(admin, "ControlPanel/Settings/SiteSettings", "SiteName", "Brivivel", "SiteDescription", "d", "MetaKeywords", "k", "EnableComment", "true");
                }
            }
        }

        [Fact]
        public void SettingsWithHtmlAreSavedAsTyped()
        {
            // The link text gets a generated part, so a match below cannot come from an earlier
            // run's saved value.
            string link = "<a href=\"http://example.test/\">" + Unique("link") + "</a>";
            using (var admin = Admin())
            {
                try
                {
                    Assert.Contains("保存成功", Post(admin, "ControlPanel/Settings/SiteSettings", "SiteName", "Brivivel", "SiteDescription", "d", "MetaKeywords", "k", "EnableComment", "true",
                        "Links", link, "BeiAnScript", "<script>var beian = 1;</script>", "StatScript", "<b>stat</b>"));
                    string page = Get(admin, "ControlPanel/Settings/SiteSettings");
                    // The settings page re-renders the saved value HTML-encoded inside its form.
                    // Finding the encoded form shows the markup was stored as typed, not stripped
                    // or escaped twice.
                    Assert.Contains(WebUtility.HtmlEncode(link), page);
                    Assert.Contains(WebUtility.HtmlEncode("<script>var beian = 1;</script>"), page);
                }
                finally
                {
                    // Empty values clear all three HTML fields again.
                    Post(admin, "ControlPanel/Settings/SiteSettings", "SiteName", "Brivivel", "SiteDescription", "d", "MetaKeywords", "k", "EnableComment", "true", "Links", "", "BeiAnScript", "", "StatScript", "");
                }
            }
        }

        [Fact]
        public void APanelPageShowsItsMenuItemAndItsChildAsCrumbs()
        {
            using (var admin = Admin())
            {
                // A lazy, single-line match stops at the first closing paragraph after the crumbs,
                // so the result holds only the crumb links.
                string crumbs = Regex.Match(Get(admin, "ControlPanel/Settings/SiteSettings"), "<p class=\"cp-crumbs\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;
                Assert.Contains(">设置</a>", crumbs);
                Assert.Contains(">站点设置</a>", crumbs);
            }
        }

        /// <summary>
        /// A local SMTP receiver: answers each command and returns the first message sent to the
        /// given address (the site's mail task may send other mail through the outbox meanwhile).
        /// </summary>
        private static Task<string> ReceiveMailTo(TcpListener listener, string address)
        {
            // Runs on a pool thread so the test can start a send while the listener waits for it.
            return Task.Run(() =>
            {
                // Keeps accepting new connections until one carries mail for the address. A
                // connection from the site's other mail is answered and dropped.
                while (true)
                {
                    using (var connection = listener.AcceptTcpClient())
                    using (var stream = connection.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                    {
                        // Created once per connection, so each check covers only what that
                        // connection sent. Several DATA blocks on one connection are joined
                        // together.
                        var data = new StringBuilder();
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Commands are matched by their start in upper case. Every other
                            // command, such as HELO, MAIL or RCPT, just gets "250 OK".
                            string command = line.ToUpperInvariant();
                            if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                // A line holding only "." ends the message body. Body lines are
                                // kept as sent, headers included, which is what the "To:" check
                                // below looks for.
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    data.AppendLine(line);
                                writer.WriteLine("250 queued");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                break;
                            }
                            else
                            {
                                writer.WriteLine("250 OK");
                            }
                        }
                        // The message is checked only after QUIT or a closed connection, so a
                        // client that keeps the connection open is not read early.
                        if (data.ToString().Contains("To: " + address))
                            return data.ToString();
                    }
                }
            });
        }

        [Fact]
        public void AnOutboxIsTestedAgainstALocalReceiverItsDailyLimitResetAndDeleted()
        {
            // Port 0 lets the system choose a free port, which is read back below and saved in the
            // outbox.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string address = Unique("cp") + "@example.com";
            using (var admin = Admin())
            {
                try
                {
                    // Id "0" creates a new outbox. It points at the loopback listener with no TLS
                    // and no credentials.
                    Assert.Contains("success", Post(admin, "ControlPanel/Settings/_EditOutbox", "Id", "0", "EmailAddress", address, "UserName", "cp", "Password", "p",
                        "Host", "127.0.0.1", "Port", port.ToString(), "EnableSsl", "false", "RequireCredential", "false", "ForceAsMailFrom", "false", "DailyLimit", "100"));
                    // The outbox's id is taken from the link after its address in the list.
                    long id = IdAfter(Get(admin, "ControlPanel/Settings/ManageOutboxes"), address, "outboxId");

                    // Started before the test send so the listener is already waiting when the
                    // site connects.
                    Task<string> mail = ReceiveMailTo(listener, address);
                    Assert.Contains("测试邮件发送成功", Post(admin, "ControlPanel/Settings/_TestOutbox?outboxId=" + id));
                    // Gives the send ten seconds. If no mail to the address arrives, Wait returns
                    // false and the test fails here.
                    Assert.True(mail.Wait(10000));
                    Assert.Contains("To: " + address, mail.Result);

                    // The same request is expected to answer with one message on the first call
                    // and another on the second, so these two assertions depend on their order.
                    Assert.Contains("禁用成功", Post(admin, "ControlPanel/Settings/_ResetOutboxDailyLimit?outboxId=" + id));
                    Assert.Contains("启用成功", Post(admin, "ControlPanel/Settings/_ResetOutboxDailyLimit?outboxId=" + id));
                    // In the outbox's row, two cells of any text follow the address, then the
                    // posted limit of 100, then a cell holding 0.
                    Assert.Matches(Regex.Escape(address) + @"</td>(\s*<td>[^<]*</td>){2}\s*<td>100</td>\s*<td>0</td>", Get(admin, "ControlPanel/Settings/ManageOutboxes"));
                    // An id with no outbox must get the not-found message, not an error page.
                    Assert.Contains("未找到要操作的发件箱", Post(admin, "ControlPanel/Settings/_ResetOutboxDailyLimit?outboxId=999999"));

                    // With the listener stopped, nothing answers on the saved port, so the second
                    // test send must report failure.
                    listener.Stop();
                    Assert.Contains("测试邮件发送失败", Post(admin, "ControlPanel/Settings/_TestOutbox?outboxId=" + id));

                    Assert.Contains("删除成功", Post(admin, "ControlPanel/Settings/_DeleteOutbox?outboxId=" + id));
                    Assert.DoesNotContain(address, Get(admin, "ControlPanel/Settings/ManageOutboxes"));
                }
                finally
                {
                    // Also runs when an assertion fails early, so the port is released either way.
                    listener.Stop();
                }
            }
        }

        [Fact]
        public void TheMailSendSettingIsSavedAndShownAgain()
        {
            string noReply = Unique("noreply") + "@example.com";
            using (var admin = Admin())
            {
                // Uses a generated no-reply address so the read-back below cannot match a value
                // from an earlier run.
                Assert.Contains("设置成功", Post(admin, "ControlPanel/Settings/_EmailSendSetting", "AdminEmailAddress", "admin@example.com", "NoReplyAddress", noReply,
                    "BatchSendLimit", "50", "NumberOfTries", "3", "SendTimeInterval", "5"));
                Assert.Contains(noReply, Get(admin, "ControlPanel/Settings/_EmailSendSetting"));
            }
        }

        [Fact]
        public void AnOutboxAddressIsCompletedAlsoBeforeItsAtSign()
        {
            using (var admin = Admin())
            {
                // Only the part before the at sign is posted. The returned form must still fill
                // the user name field with it.
                Assert.Matches("name=\"UserName\"[^>]*value=\"cpbox\"", Post(admin, "ControlPanel/Settings/_AutoCompleteOutboxSetting", "EmailAddress", "cpbox"));
            }
        }

        [Fact]
        public void MonthlyChartsHaveAValueForEachMonthLabel()
        {
            using (var admin = Admin())
            {
                // The start days of 31 and 15 and the mid-month ends make the two spans touch
                // three and four calendar months.
                string home = Get(admin, "ControlPanel/Home?riseBeginDate=2024-01-31&riseEndDate=2024-03-15&buildBeginDate=2024-01-15&buildEndDate=2024-04-20");
                foreach (string chart in new[] { "knowledgeRiseChart", "knowledgeBuildChart" })
                {
                    // Cuts out each chart's markup up to its first table end, then splits it into
                    // rows.
                    var rows = Regex.Matches(Regex.Match(home, "<div id=\"" + chart + "\".*?</table>", RegexOptions.Singleline).Value, "<tr>(.*?)</tr>", RegexOptions.Singleline);
                    Assert.True(rows.Count > 1, chart);
                    // The first header cell of the label row is not a month, so it is subtracted.
                    // For the January-to-March span this gives at least 3 labels.
                    int labels = Regex.Matches(rows[0].Groups[1].Value, "<th>").Count - 1;
                    Assert.True(labels >= 3, chart);
                    for (int i = 1; i < rows.Count; i++)
                    {
                        // Each data row must have exactly one value cell per month label.
                        Assert.Equal(labels, Regex.Matches(rows[i].Groups[1].Value, "<td>").Count);
                    }
                }
            }
        }

        [Fact]
        public void TagsAreCreatedADuplicateNameIsToldAndATagWithChildrenIsKept()
        {
            string parent = Unique("标签"), child = Unique("子标签");
            using (var admin = Admin())
            {
                // The check answers "true" for a name nobody has yet. Escaping keeps the Chinese
                // characters intact in the query string.
                Assert.Contains("true", Get(admin, "ControlPanel/Operation/ValidateTagName?tagName=" + Uri.EscapeDataString(parent)));
                // Parent id 0 makes a top-level tag.
                Assert.Contains("创建成功", Post(admin, "ControlPanel/Operation/EditTag", "Id", "0", "ParentId", "0", "TagName", parent, "Description", "d"));
                Assert.Contains("该标签名称已存在", Get(admin, "ControlPanel/Operation/ValidateTagName?tagName=" + Uri.EscapeDataString(parent)));

                // The keyword search narrows the list, so the id found is this tag's id.
                long parentId = IdAfter(Get(admin, "ControlPanel/Operation/ManageTags?keyword=" + Uri.EscapeDataString(parent)), parent, "tagId");
                Assert.Contains("创建成功", Post(admin, "ControlPanel/Operation/EditTag", "Id", "0", "ParentId", parentId.ToString(), "TagName", child, "Description", "d"));
                long childId = IdAfter(Get(admin, "ControlPanel/Operation/ManageTags?keyword=" + Uri.EscapeDataString(child)), child, "tagId");

                // A parent that still has a child must be refused with its own message. The child
                // is deleted first, and only then the parent.
                Assert.Contains("标签包含子标签", Post(admin, "ControlPanel/Operation/_DeleteTag?tagId=" + parentId));
                Assert.Contains("删除成功", Post(admin, "ControlPanel/Operation/_DeleteTag?tagId=" + childId));
                Assert.Contains("删除成功", Post(admin, "ControlPanel/Operation/_DeleteTag?tagId=" + parentId));
                Assert.DoesNotContain(parent, Get(admin, "ControlPanel/Operation/ManageTags"));
            }
        }

        [Fact]
        public void AnAnnouncementPublishedHereShowsOnUsersHomesUntilDeleted()
        {
            string subject = Unique("公告");
            using (var admin = Admin())
            using (var user = SignIn("zhangsan", "User@123", "Account/Login"))
            {
                // The empty edit form must carry the message that asks for a subject.
                Assert.Contains("请输入主题", Get(admin, "ControlPanel/Operation/EditAnnouncement"));
                Assert.Contains("创建成功", Post(admin, "ControlPanel/Operation/EditAnnouncement", "Id", "0", "Subject", subject, "Extra", "Text", "Body", "正文"));
                // The new announcement must show on the ordinary user's home right away.
                Assert.Contains(subject, Get(user, "Home"));

                long id = IdAfter(Get(admin, "ControlPanel/Operation/ManageAnnouncements?keyword=" + Uri.EscapeDataString(subject)), subject, "announcementId");
                // The edit form opens on the kind of what the announcement holds, so saving it unchanged keeps the body.
                string edit = Get(admin, "ControlPanel/Operation/EditAnnouncement?announcementId=" + id);
                // Reads the single digit of the option the form shows as selected.
                string extra = Regex.Match(edit, "<option selected=\"selected\" value=\"(\\d)\">").Groups[1].Value;
                // The announcement was created as text, and the form must reopen on value 1.
                Assert.Equal("1", extra);
                Assert.Contains("编辑成功", Post(admin, "ControlPanel/Operation/EditAnnouncement", "Id", id.ToString(), "Subject", subject, "Extra", extra, "Body", "正文"));
                // The body is rendered as textarea content right before the closing tag, so an
                // edit that lost it would fail here.
                Assert.Contains("正文</textarea>", Get(admin, "ControlPanel/Operation/EditAnnouncement?announcementId=" + id));
                Assert.Contains("删除成功", Post(admin, "ControlPanel/Operation/_DeleteAnnouncement?announcementId=" + id));
                // After deletion, the subject must be gone from the user's home.
                Assert.DoesNotContain(subject, Get(user, "Home"));
            }
        }

        [Fact]
        public void AnAdvertisementIsCreatedDisabledAndDeleted()
        {
            string name = Unique("广告");
            using (var admin = Admin())
            {
                Assert.Contains("创建成功", Post(admin, "ControlPanel/Operation/EditAdvertising", "Id", "0", "Name", name, "Body", "ad", "IsEnable", "true"));
                // A large page size keeps the new advertisement on the first page of the list.
                long id = IdAfter(Get(admin, "ControlPanel/Operation/ManageAdvertisings?pageSize=1000"), name, "advertisingId");
                Assert.Contains("设置成功", Post(admin, "ControlPanel/Operation/_SetAdvertisingStatus?advertisingId=" + id + "&isEnable=false"));
                // The list filtered on disabled advertisements must include it.
                Assert.Contains(name, Get(admin, "ControlPanel/Operation/ManageAdvertisings?isEnable=false&pageSize=1000"));
                Assert.Contains("删除成功", Post(admin, "ControlPanel/Operation/_DeleteAdvertising?advertisingId=" + id));
                Assert.DoesNotContain(name, Get(admin, "ControlPanel/Operation/ManageAdvertisings?pageSize=1000"));
            }
        }

        [Fact]
        public void AnAdvertisementEnabledInTheHomePositionShowsOnTheHomeAndDisabledDoesNot()
        {
            string name = Unique("广告");
            using (var admin = Admin())
            using (var user = SignIn("zhangsan", "User@123", "Account/Login"))
            {
                // The position "HomeRight" is what should place the body on the public home. The
                // body carries the generated name so it cannot match another advertisement.
                Assert.Contains("创建成功", Post(admin, "ControlPanel/Operation/EditAdvertising", "Id", "0", "Name", name, "Body", "正文" + name, "IsEnable", "true", "PositionIds", "HomeRight"));
                Assert.Contains("正文" + name, Get(user, "Home"));
                long id = IdAfter(Get(admin, "ControlPanel/Operation/ManageAdvertisings?pageSize=1000"), name, "advertisingId");
                Assert.Contains("设置成功", Post(admin, "ControlPanel/Operation/_SetAdvertisingStatus?advertisingId=" + id + "&isEnable=false"));
                // Disabling must remove it from the home, but it stays in the list so it can still
                // be deleted.
                Assert.DoesNotContain(name, Get(user, "Home"));
                Post(admin, "ControlPanel/Operation/_DeleteAdvertising?advertisingId=" + id);
            }
        }

        [Fact]
        public void TheRecommendationsListAnswersWithItsFilter()
        {
            using (var admin = Admin())
                Assert.Contains("name=\"recommendTypeId\"", Get(admin, "ControlPanel/Operation/ManageRecommendItems"));
        }

        [Fact]
        public void APointItemAndThePointSettingsAreChangedAndShownAgain()
        {
            using (var admin = Admin())
            {
                string items = Get(admin, "ControlPanel/Operation/ManagePointItems");
                // Captures the experience, reputation and trade values from the CreateComment row,
                // in that order, as groups 1 to 3.
                var old = Regex.Match(items, "value=\"CreateComment\" />[^<]*<input type=\"text\" name=\"experiencePoints\" value=\"(\\d+)\"[^<]*<input type=\"text\" name=\"reputationPoints\" value=\"(\\d+)\"[^<]*<input type=\"text\" name=\"tradePoints\" value=\"(\\d+)\"").Groups;
                // An empty group means the pattern missed the row, and the restore in finally
                // would post empty values.
                Assert.NotEqual("", old[1].Value);
                try
                {
                    // Only the experience value changes. The other two are sent back unchanged.
                    Assert.Contains("修改成功", Post(admin, "ControlPanel/Operation/_EditPointItem", "itemKey", "CreateComment", "experiencePoints", "77", "reputationPoints", old[2].Value, "tradePoints", old[3].Value));
                    Assert.Contains("name=\"experiencePoints\" value=\"77\"", Get(admin, "ControlPanel/Operation/ManagePointItems"));
                }
                finally
                {
                    Post(admin, "ControlPanel/Operation/_EditPointItem", "itemKey", "CreateComment", "experiencePoints", old[1].Value, "reputationPoints", old[2].Value, "tradePoints", old[3].Value);
                }

                string setting = Get(admin, "ControlPanel/Operation/EditPointSetting");
                // Flattens every name/value input into the alternating array Post takes. Values
                // are decoded, since the page encodes them, so posting them back sends the
                // original text. Inputs whose value comes before their name are not collected.
                var fields = Regex.Matches(setting, "name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>()
                    .SelectMany(m => new[] { m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value) }).ToArray();
                // The value sits right after its name in the flat array, at index tax + 1.
                int tax = Array.IndexOf(fields, "TransactionTax");
                Assert.True(tax >= 0);
                string oldTax = fields[tax + 1];
                try
                {
                    fields[tax + 1] = "13";
                    // The whole form goes back, so every other setting keeps its current value.
                    Assert.Contains("修改成功", Post(admin, "ControlPanel/Operation/_EditPointSetting", fields));
                    Assert.Contains("name=\"TransactionTax\" value=\"13\"", Get(admin, "ControlPanel/Operation/EditPointSetting"));
                }
                finally
                {
                    fields[tax + 1] = oldTax;
                    Post(admin, "ControlPanel/Operation/_EditPointSetting", fields);
                }
            }
        }

        [Fact]
        public void AKnowledgeCategoryIsCreatedRenamedAndDeletedButTheBuiltInRootIsKept()
        {
            string name = Unique("分类");
            using (var admin = Admin())
            {
                string root = Get(admin, "ControlPanel/KnowledgeAdmin/_KnowledgeBase");
                // The first id in the JSON returned for the base is taken as the built-in root.
                string rootId = Regex.Match(root, "\"id\":\"(\\d+)\"").Groups[1].Value;
                Assert.Contains("新建分类成功", Post(admin, "ControlPanel/KnowledgeAdmin/_EditKB", "Id", "0", "ParentId", rootId, "Name", name, "Description", "d"));
                string children = Get(admin, "ControlPanel/KnowledgeAdmin/_KnowledgeBase?kbId=" + rootId);
                // Matches the node whose parent is the root and whose name is the new one. The
                // JSON is assumed to put id, pId and name in that order.
                string id = Regex.Match(children, "\"id\":\"(\\d+)\",\"pId\":\"" + rootId + "\",\"name\":\"" + name + "\"").Groups[1].Value;
                Assert.NotEqual("", id);

                Assert.Contains("编辑分类成功", Post(admin, "ControlPanel/KnowledgeAdmin/_EditKB", "Id", id, "ParentId", rootId, "Name", name + "改", "Description", "d"));
                Assert.Contains(name + "改", Get(admin, "ControlPanel/KnowledgeAdmin/_KnowledgeBase?kbId=" + rootId));

                // The built-in root must refuse deletion. The new category is then deleted.
                Assert.Contains("系统内置知识分类，不允许删除", Post(admin, "ControlPanel/KnowledgeAdmin/_DeleteKB?kbId=" + rootId));
                Assert.Contains("删除分类成功", Post(admin, "ControlPanel/KnowledgeAdmin/_DeleteKB?kbId=" + id));
                Assert.DoesNotContain(name, Get(admin, "ControlPanel/KnowledgeAdmin/_KnowledgeBase?kbId=" + rootId));
            }
        }

        [Fact]
        public void KnowledgePermissionsOfARoleAreSavedAndShownChecked()
        {
            using (var admin = Admin())
            {
                string page = Get(admin, "ControlPanel/KnowledgeAdmin/KnowledgePermission");
                // The whole form as it stands, so that the other roles and owners keep their rights.
                var fields = new List<string>();
                // Hidden inputs carry the roles and owners the form lists.
                foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(\\w+)\" value=\"([^\"]*)\" />"))
                    fields.AddRange(new[] { m.Groups[1].Value, m.Groups[2].Value });
                // Only the checked boxes are gathered, because an unchecked box is not sent by a
                // browser either.
                foreach (Match m in Regex.Matches(page, "name=\"(permissionItemKey_\\w+)\" value=\"(\\w+)\" checked"))
                    fields.AddRange(new[] { m.Groups[1].Value, m.Groups[2].Value });
                Assert.Contains("DemoUser", fields);
                // Records whether DemoUser already had KB_View, so the finally block knows whether
                // there is anything to undo.
                bool had = page.Contains("name=\"permissionItemKey_DemoUser\" value=\"KB_View\" checked");
                try
                {
                    // Adds the right on top of the current form. If it was already checked, the
                    // pair is simply sent twice.
                    Assert.Contains("知识权限设置成功", Post(admin, "ControlPanel/KnowledgeAdmin/Permission", fields.Concat(new[] { "permissionItemKey_DemoUser", "KB_View" }).ToArray()));
                    Assert.Contains("name=\"permissionItemKey_DemoUser\" value=\"KB_View\" checked", Get(admin, "ControlPanel/KnowledgeAdmin/KnowledgePermission"));
                }
                finally
                {
                    // Posting the original fields again removes only the right this test added.
                    if (!had)
                        Post(admin, "ControlPanel/KnowledgeAdmin/Permission", fields.ToArray());
                }
            }
        }

        [Fact]
        public void AKnowledgeTemplateIsCreatedDisabledAndDeleted()
        {
            string name = Unique("模板");
            using (var admin = Admin())
            {
                Assert.Contains("创建成功", Post(admin, "ControlPanel/KnowledgeAdmin/EditKnowledgeTemplate", "Id", "0", "Name", name, "Body", "b", "Description", "d", "IsEnabled", "true"));
                long id = IdAfter(Get(admin, "ControlPanel/KnowledgeAdmin/KnowledgeTemplate"), name, "knowledgeTemplateId");
                Assert.Contains("操作成功", Post(admin, "ControlPanel/KnowledgeAdmin/_SetKnowledgeTempleStatus?knowledgeTemplateId=" + id + "&isEnable=false"));
                // Once disabled, the row's link offers enabling. The "&" appears as "&amp;"
                // because the link is HTML-encoded.
                Assert.Contains("knowledgeTemplateId=" + id + "&amp;isEnable=true\">启用", Get(admin, "ControlPanel/KnowledgeAdmin/KnowledgeTemplate"));
                Assert.Contains("删除成功", Post(admin, "ControlPanel/KnowledgeAdmin/_DeleteKnowledgeTemplate?knowledgeTemplateId=" + id));
                Assert.DoesNotContain(name, Get(admin, "ControlPanel/KnowledgeAdmin/KnowledgeTemplate"));
            }
        }

        [Fact]
        public void UserAndTeamKnowledgeSearchTheKnowledgeOfACategory()
        {
            using (var admin = Admin())
            {
                Assert.Contains("_KnowledgeSearch", Get(admin, "ControlPanel/KnowledgeAdmin/UserKnowledge"));
                Assert.Contains("_KnowledgeSearch", Get(admin, "ControlPanel/KnowledgeAdmin/TeamKnowledge"));
                // A keyword nobody used must give the empty-list text.
                Assert.Contains("暂无知识", Get(admin, "ControlPanel/KnowledgeAdmin/_KnowledgeSearch?keyword=" + Unique("无此")));
            }
        }

        [Fact]
        public void AUsersCommentIsListedForTheAdministratorAndDeleted()
        {
            string body = Unique("评论");
            using (var admin = Admin())
            using (var user = SignIn("zhangsan", "User@123", "Account/Login"))
            {
                // The comment is posted by the ordinary user on announcement 1. The response must
                // echo the body.
                string posted = Post(user, "Comment/Comment", "Body", body, "ReferenceId", "1", "ReferenceOwnerId", "1", "ReferenceTenantTypeId", "Announcement");
                Assert.Contains(body, posted);
                // The list is filtered by author id 2 with a large page size, so the new comment
                // appears on the page.
                long id = IdAfter(Get(admin, "ControlPanel/Communication/ManageComments?author_UserId=2&pageSize=1000"), body, "commentId");
                Assert.Contains("删除成功", Post(admin, "ControlPanel/Communication/_DeleteComment?commentId=" + id));
                Assert.DoesNotContain(body, Get(admin, "ControlPanel/Communication/ManageComments?author_UserId=2&pageSize=1000"));
            }
        }

        [Fact]
        public void TheToolsClearTheCacheRebuildAnIndexAndRunASystemTask()
        {
            using (var admin = Admin())
            {
                Assert.Contains("更新缓存成功", Post(admin, "ControlPanel/Tools/_ClearCache"));

                // Takes the searcher name from the first rebuild link on the page.
                string searcher = Regex.Match(Get(admin, "ControlPanel/Tools/RebuildIndex"), "searcherName=([^\"]+)\"").Groups[1].Value;
                Assert.NotEqual("", searcher);
                Assert.Contains("重建索引成功", Post(admin, "ControlPanel/Tools/_RebuildIndex?searcherName=" + searcher));

                // Takes the id of the first task the page offers to run.
                string task = Regex.Match(Get(admin, "ControlPanel/Tools/SystemTask"), "_RunSystemTask\\?id=(\\d+)").Groups[1].Value;
                Assert.Contains("任务运行成功", Post(admin, "ControlPanel/Tools/_RunSystemTask?id=" + task));
            }
        }
    }
}
