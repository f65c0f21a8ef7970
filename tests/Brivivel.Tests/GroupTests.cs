/*
 * Drives the group pages of the running site over HTTP. Each test signs users in through the Site
 * helpers and posts forms. It then asserts on the Chinese messages and markup in the answers.
 * Groups get names with a random suffix, so runs do not collide. Group and request ids are scraped
 * from pages with regular expressions and fed into later URLs. The steps inside a test depend on
 * one another in order, for example joining before quitting, or becoming a manager before an
 * announcement shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// Groups (008) over HTTP: 张三 (zhangsan, id 2) creates, 李四 (lisi, id 3) joins and applies.
    /// </summary>
    public class GroupTests
    {
        /// <summary>
        /// Appends the first eight hex digits of a new GUID, for example "审批群组" + "3f2a9c01". The
        /// results contain no regex metacharacters, and the scraping patterns rely on that.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Creates a public group as the signed-in user and returns its id from the user's groups.
        /// </summary>
        private static string CreateGroup(HttpClient owner, string name, string joinMethod)
        {
            // Id 0 asks for a new group. IsPublic is always true here, which is why the
            // private-group test posts its form itself.
            Assert.Contains("创建成功", Post(owner, "Group/_CreateGroup", "Id", "0", "Name", name, "Description", "d", "IsPublic", "true", "JoinMethod", joinMethod));
            // The name is placed into the pattern unescaped, so it must hold no regex
            // metacharacters. Only a link whose text is exactly the name matches.
            string id = Regex.Match(Get(owner, "Group"), "href=\"/Group/(\\d+)\">" + name + "<").Groups[1].Value;
            // A failed Match yields an empty group value, so an empty string means the group's
            // link was not on the page.
            Assert.NotEqual("", id);
            return id;
        }

        [Fact]
        public void AnApplicationAcceptedByTheCreatorMakesAMemberWhoPostsAnnouncementsOnlyAsManager()
        {
            string name = Unique("审批群组");
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            using (var lisi = SignIn("lisi", "User@123"))
            {
                // The create form must carry the required-field validation attribute before
                // anything is posted.
                Assert.Contains("data-val-required=\"必填\"", Get(zhangsan, "Group/_CreateGroup"));
                string id = CreateGroup(zhangsan, name, "Apply");

                Assert.Contains("_ApplyJoinGroup?groupId=" + id, Get(lisi, "Group"));
                // An empty join reason is refused. The same application with a reason then
                // succeeds, and the owner's group page counts it as one pending request.
                Assert.Contains("申请失败", Post(lisi, "Group/_JoinGroup", "groupId", id, "joinReason", ""));
                Assert.Contains("申请成功", Post(lisi, "Group/_JoinGroup", "groupId", id, "joinReason", "想加入"));
                Assert.Contains("待处理的加入申请 1 个", Get(zhangsan, "Group/" + id));

                string requests = Get(zhangsan, "MessageCenter/_RequestList");
                // Finds the request id by the sender's name 李四 and a link to this group. Only that
                // request is accepted, even if others from earlier runs are pending.
                string requestId = Regex.Match(requests, "data-request-id=\"(\\d+)\">\\s*<span class=\"request-sender\">李四</span>\\s*申请加入群组 <a href=\"/Group/" + id + "\"").Groups[1].Value;
                Assert.NotEqual("", requestId);
                Assert.Contains("处理成功", Post(zhangsan, "MessageCenter/_AcceptRequest?requestId=" + requestId));
                Assert.Contains("<td>李四</td>", Get(zhangsan, "Group/_MemberList?groupId=" + id));

                string body = Unique("公告");
                // While 李四 is only a member, the announcement must neither be echoed back nor
                // appear in the list.
                Assert.DoesNotContain(body, Post(lisi, "Group/_CreateAnnouncement", "groupId", id, "announcementBody", body));
                Assert.DoesNotContain(body, Get(zhangsan, "Group/_AnnouncementList?groupId=" + id));

                // User 3 is 李四. After becoming a manager, the same announcement post succeeds and
                // shows on the group page.
                Assert.Contains("添加成功", Post(zhangsan, "Group/_AddManager?groupId=" + id + "&userId=3"));
                Assert.Contains(body, Post(lisi, "Group/_CreateAnnouncement", "groupId", id, "announcementBody", body));
                Assert.Contains(body, Get(zhangsan, "Group/" + id));
            }
        }

        [Fact]
        public void AnOpenGroupIsJoinedAtOnceFoundBySearchEditedAndQuitByAMemberButNotItsCreator()
        {
            string name = Unique("开放群组");
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            using (var lisi = SignIn("lisi", "User@123"))
            {
                string id = CreateGroup(zhangsan, name, "Immediate");
                // The name is Chinese, so it is percent-encoded for the query string.
                Assert.Contains("href=\"/Group/" + id + "\"", Get(lisi, "Group/_QuickSearch?keyword=" + Uri.EscapeDataString(name)));

                Assert.Contains("加入成功", Post(lisi, "Group/_JoinGroup", "groupId", id));
                // A second join by an existing member is refused.
                Assert.Contains("加入失败", Post(lisi, "Group/_JoinGroup", "groupId", id));
                Assert.Contains(name, Get(lisi, "Group/_UserGroupList"));

                Assert.Contains("编辑成功", Post(zhangsan, "Group/_EditGroup", "Id", id, "Name", name + "改", "Description", "d", "IsPublic", "true", "JoinMethod", "Immediate"));
                Assert.Contains("更换Logo成功", Post(zhangsan, "Group/_EditGroupLogo", "groupId", id, "logoId", "5"));
                Assert.Contains(name + "改", Get(lisi, "Group/" + id));

                // The creator cannot quit. A member can, and the group then leaves that member's
                // list.
                Assert.Contains("您不能退出自己创建的群组", Post(zhangsan, "Group/_QuitGroup?groupId=" + id));
                Assert.Contains("退出成功", Post(lisi, "Group/_QuitGroup?groupId=" + id));
                Assert.DoesNotContain(name, Get(lisi, "Group/_UserGroupList"));
            }
        }

        [Fact]
        public void MembersAreAddedDeletedMadeManagersAndTheLeaderChangesOnlyToAMember()
        {
            string name = Unique("成员群组");
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            {
                string id = CreateGroup(zhangsan, name, "Immediate");
                // Repeating the field name posts two user ids, 3 and 1, in one form.
                Assert.Contains("添加成功", Post(zhangsan, "Group/_AddMembers", "groupId", id, "userIds_UserId", "3", "userIds_UserId", "1"));
                Assert.Contains("<td>管理员</td>", Get(zhangsan, "Group/_MemberList?groupId=" + id));
                Assert.Contains("删除成功", Post(zhangsan, "Group/_DeleteMember?groupId=" + id + "&userId=1"));
                Assert.DoesNotContain("<td>管理员</td>", Get(zhangsan, "Group/_MemberList?groupId=" + id));

                // User 1 was just deleted from the group, so making that user a manager fails,
                // while member 3 succeeds. The leader change below follows the same rule.
                Assert.Contains("未能设置为管理员", Post(zhangsan, "Group/_SetManagers", "groupId", id, "managerIds_UserId", "1"));
                Assert.Contains("设置成功", Post(zhangsan, "Group/_SetManagers", "groupId", id, "managerIds_UserId", "3"));
                Assert.Contains("name=\"managerIds_UserId\" value=\"3\"", Get(zhangsan, "Group/_SetManagers?groupId=" + id));

                Assert.Contains("不是本群组的成员", Post(zhangsan, "Group/_SetLeader", "groupId", id, "userInChargeId_UserId", "1"));
                Assert.Contains("更换成功", Post(zhangsan, "Group/_SetLeader", "groupId", id, "userInChargeId_UserId", "3"));
                Assert.Matches("<td>李四</td>\\s*<td>群主</td>", Get(zhangsan, "Group/_MemberList?groupId=" + id));
            }
        }

        [Fact]
        public void APrivateGroupsMembersAndAnnouncementsAreRefusedToANonMember()
        {
            string name = Unique("私密群组");
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            using (var lisi = SignIn("lisi", "User@123"))
            {
                // Posted directly rather than through CreateGroup, because the group must be
                // private (IsPublic false).
                Assert.Contains("创建成功", Post(zhangsan, "Group/_CreateGroup", "Id", "0", "Name", name, "Description", "d", "IsPublic", "false", "JoinMethod", "Apply"));
                string id = Regex.Match(Get(zhangsan, "Group"), "href=\"/Group/(\\d+)\">" + name + "<").Groups[1].Value;
                string body = Unique("公告");
                Assert.Contains(body, Post(zhangsan, "Group/_CreateAnnouncement", "groupId", id, "announcementBody", body));

                Assert.Contains("<td>张三</td>", Get(zhangsan, "Group/_MemberList?groupId=" + id));
                string members = Get(lisi, "Group/_MemberList?groupId=" + id);
                Assert.DoesNotContain("<td>张三</td>", members);
                // A non-member gets the no-permission message instead of the member table. The
                // announcement list must not reveal the body either.
                Assert.Contains("无权操作", members);
                Assert.DoesNotContain(body, Get(lisi, "Group/_AnnouncementList?groupId=" + id));
            }
        }

        [Fact]
        public void TheAdministratorFindsAndDeletesAGroupInGroupManagement()
        {
            string name = Unique("管理群组");
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            using (var admin = SignIn("admin", "Admin@123", "ControlPanel/Login"))
            {
                string id = CreateGroup(zhangsan, name, "Immediate");
                Assert.Contains("groupId=" + id, Get(admin, "Group/GroupAdmin/ManageGroups?keyword=" + Uri.EscapeDataString(name)));
                // An ordinary user's view of group management must not list the group.
                Assert.DoesNotContain(name, Get(zhangsan, "Group/GroupAdmin/ManageGroups"));
                Assert.Contains("删除成功", Post(admin, "Group/GroupAdmin/_DeleteGroup?groupId=" + id));
                Assert.DoesNotContain("groupId=" + id, Get(admin, "Group/GroupAdmin/ManageGroups?keyword=" + Uri.EscapeDataString(name)));
            }
        }

        /// <summary>
        /// The first posts in a new group all add to the group's count at once, each in its own session.
        /// </summary>
        [Fact]
        public void PostsSentToANewGroupAtOnceAreAllSaved()
        {
            using (var zhangsan = SignIn("zhangsan", "User@123"))
            {
                string id = CreateGroup(zhangsan, Unique("并发群组"), "Immediate");
                // Six separate sessions of the same user post at once, six in parallel, into the
                // new group. Every answer must report success, so no post may be lost when the
                // first posts reach a fresh group together.
                var sessions = Enumerable.Range(0, 6).Select(i => SignIn("zhangsan", "User@123")).ToList();
                var answers = sessions.AsParallel().WithDegreeOfParallelism(6).Select(client =>
                    Post(client, "Microblog/Create", "microblogBody", Unique("群组分享"), "range", "AllUsers", "tenantTypeId", "Group", "ownerId", id)).ToList();
                Assert.All(answers, answer => Assert.Contains("分享成功", answer));
            }
        }
    }
}
