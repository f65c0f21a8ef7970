/*
 * Tests organization administration, the address book and the personal home through form posts
 * made as the administrator and as seeded users. This class's SignIn hides the statically imported
 * one and adds the XMLHttpRequest header to every request of its client. SignInAdmin also logs in
 * to the control panel before any administration action. CreateOrganization makes a department and
 * finds its id in the organization tree by parent id and name. The tests chain these ids into
 * moves, deletions and member views. The tests change shared server data: user 1401's department
 * and position, hometowns, and zhaoliu's password, of which only the password is set back.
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
    /// Organization (014), its administration, the address book (002) and the personal home (009)
    /// over HTTP against the site that test.sh starts. wangwu (1401) and zhaoliu (1402) are seeded
    /// by database/014_Brivivel.Organization.sql for these tests alone.
    /// </summary>
    public class OrganizationTests
    {
        private static readonly string siteUrl = TestSettings.SiteUrl;
        /// <summary>
        /// Route prefix of the administration actions, prepended to each of their names.
        /// </summary>
        private const string Admin = "Organization/OrganizationAdmin/";

        private static HttpClient SignIn(string userName, string password = "User@123")
        {
            var client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(siteUrl) };
            client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
            Post(client, "Account/Login", "UserName", userName, "Password", password);
            return client;
        }

        /// <summary>The administrator, signed in to the site and to the administration.</summary>
        private static HttpClient SignInAdmin()
        {
            var client = SignIn("admin", "Admin@123");
            Post(client, "ControlPanel/Login", "UserName", "admin", "Password", "Admin@123");
            return client;
        }

        private static bool SignsIn(string userName, string password)
        {
            // Treats the welcome text on Home as proof that the sign-in worked.
            return SignIn(userName, password).GetStringAsync("Home").Result.Contains("欢迎");
        }

        /// <summary>Creates a department under the parent and gives its id from the tree.</summary>
        private static string CreateOrganization(HttpClient admin, string name, string parentId)
        {
            Assert.Contains("添加成功", Post(admin, Admin + "_EditOrganization", "Name", name, "ParentOrganizationId", parentId, "IsPublic", "true"));
            string tree = admin.GetStringAsync("Organization/_OrgsTreeData").Result;
            // Matches the tree's JSON fields in the order id, pId, name. If nothing matches, the
            // result is "", which callers can check for.
            return Regex.Match(tree, "\"id\":\"(\\d+)\",\"pId\":\"" + parentId + "\",\"name\":\"" + name + "\"").Groups[1].Value;
        }

        [Fact]
        public void TheAdministratorBuildsTwoLevelsMovesAUserAndEditsAPositionThatTheUserSeesInTheAddressBook()
        {
            var admin = SignInAdmin();
            string parentName = CoreFixture.Unique("中心"), childName = CoreFixture.Unique("小组");
            // "1" is used as the parent id of top-level departments throughout this class.
            string parentId = CreateOrganization(admin, parentName, "1");
            string childId = CreateOrganization(admin, childName, parentId);
            Assert.NotEqual("", childId);

            // The move's answer must name the child department the user now belongs to.
            Assert.Contains(childName, Post(admin, Admin + "_MoveUser", "userId", "1401", "newOrganizationId", childId));

            string positionName = CoreFixture.Unique("职位");
            Assert.Contains("创建成功", Post(admin, Admin + "_EditPosition", "Name", positionName));
            // The position's id is read from the table row that shows it beside its name.
            string positionId = Regex.Match(admin.GetStringAsync(Admin + "ManagePositions").Result, "<td>(\\d+)</td>\\s*<td>" + positionName + "</td>").Groups[1].Value;
            // The position is renamed with a suffix, and the renamed form is what the address book
            // must show.
            Assert.Contains("编辑成功", Post(admin, Admin + "_EditPosition", "Id", positionId, "Name", positionName + "改"));
            Assert.Contains("编辑用户成功", Post(admin, Admin + "_EditUser", "userId", "1401", "UserName", "wangwu", "TrueName", "王五", "NickName", "wangwu", "PositionId", positionId));

            // wangwu searches for himself and must see his name, new department and renamed
            // position.
            string found = SignIn("wangwu").GetStringAsync("AddressBook/SearchUsers?keyword=wangwu").Result;
            Assert.Contains("王五", found);
            Assert.Contains(childName, found);
            Assert.Contains(positionName + "改", found);
            // The parent's address book must include a member of its child department.
            string tree = SignIn("wangwu").GetStringAsync("AddressBook/AllUsers?organizationId=" + parentId).Result;
            Assert.Contains("王五", tree);
            string teams = SignIn("wangwu").GetStringAsync("Organization/_UserOrganizationList").Result;
            Assert.Contains(childName, teams);
            Assert.Contains(parentName, teams);
        }

        [Fact]
        public void AHometownPickedOnTheProfileShowsOnTheUserPageAndFindsAColleagueFromThere()
        {
            // Both users set the same hometown code; the recommendation by hometown below relies
            // on that match.
            Assert.Contains("编辑成功", Post(SignIn("wangwu"), "Home/EditUserProfile", "UserId", "1401", "TrueName", "王五", "NickName", "wangwu", "Gender", "true", "Home", "440000"));
            Assert.Contains("编辑成功", Post(SignIn("zhaoliu"), "Home/EditUserProfile", "UserId", "1402", "TrueName", "赵六", "NickName", "zhaoliu", "Gender", "false", "Home", "440000"));

            var wangwu = SignIn("wangwu");
            string profile = wangwu.GetStringAsync("Home/Profile").Result;
            // The profile form keeps the code, and the page shows the province name for it.
            Assert.Contains("<input type=\"hidden\" name=\"Home\" value=\"440000\" />", profile);
            Assert.Contains("广东省", profile);
            Assert.Contains("<dt>家乡</dt><dd>广东省</dd>", wangwu.GetStringAsync("User/_UserDetail?userId=1402").Result);
            Assert.Contains("赵六", wangwu.GetStringAsync("AddressBook/_Recommended?searchRange=Home").Result);
        }

        [Fact]
        public void AUserChangesThePasswordOnlyWithTheRightCurrentOneAndSignsInWithTheNewOne()
        {
            var user = SignIn("zhaoliu");
            string newPassword = CoreFixture.Unique("P@");

            // A wrong current password is refused, and the new password is not applied.
            Assert.Contains("原密码输入有误", Post(user, "Home/ChangePassword", "OldPassword", "wrong", "Password", newPassword, "ComparePassword", newPassword));
            Assert.Contains("密码修改成功", Post(user, "Home/ChangePassword", "OldPassword", "User@123", "Password", newPassword, "ComparePassword", newPassword));

            Assert.True(SignsIn("zhaoliu", newPassword));
            Assert.False(SignsIn("zhaoliu", "User@123"));
            // Sets the password back to User@123, which other sign-ins as zhaoliu use; the answer
            // is not checked.
            Post(SignIn("zhaoliu", newPassword), "Home/ChangePassword", "OldPassword", newPassword, "Password", "User@123", "ComparePassword", "User@123");
        }

        [Fact]
        public void AdministrationRefusesNonAdministratorsAUserCountBeyondTheLicenceAndBrokenMoves()
        {
            string refused = Post(SignIn("lisi"), Admin + "_EditPosition", "Name", CoreFixture.Unique("职位"));
            Assert.Contains("管理员", refused);
            Assert.DoesNotContain("创建成功", refused);

            var admin = SignInAdmin();
            // Creating any further user is refused with the maximum-user-count message.
            Assert.Contains("最大用户数", Post(admin, Admin + "_CreateUser", "OrganizationId", "1", "UserName", CoreFixture.Unique("u"), "Password", "Secret@1", "NickName", "abc"));

            string parentId = CreateOrganization(admin, CoreFixture.Unique("部门"), "1");
            CreateOrganization(admin, CoreFixture.Unique("部门"), parentId);
            // Deleting a department that still has a child department must fail.
            Assert.Contains("删除失败", Post(admin, Admin + "_DeleteOrganization", "organizationId", parentId));
            // Moving user 1 into department 1, which it already belongs to, is refused.
            Assert.Contains("已经属于该部门", Post(admin, Admin + "_MoveUser", "userId", "1", "newOrganizationId", "1"));
        }

        [Fact]
        public void AnOrganizationManagerPostsAnnouncementsAndSetsOnlyMembersAsManagers()
        {
            var admin = SignInAdmin();
            string id = CreateOrganization(admin, CoreFixture.Unique("团队"), "1");
            string body = CoreFixture.Unique("开会");

            Assert.Contains(body, Post(admin, "Organization/_CreateAnnouncement", "organizationId", id, "announcementBody", body));
            Assert.Contains(body, admin.GetStringAsync("Organization/" + id).Result);
            // One manager, user 3, is accepted, and the answer names 李四.
            Assert.Contains("李四", Post(admin, "Organization/_SetManagers", "organizationId", id, "managerIds_UserId", "3"));
            // Four managers are refused with the three-at-most message.
            Assert.Contains("最多可设置三人", Post(admin, "Organization/_SetManagers", "organizationId", id, "managerIds_UserId", "1", "managerIds_UserId", "2", "managerIds_UserId", "3", "managerIds_UserId", "1401"));
        }

        [Fact]
        public void APrivateDepartmentsMembersAndAnnouncementsAreRefusedToOthers()
        {
            var admin = SignInAdmin();
            string name = CoreFixture.Unique("私密部门");
            // The same creation as CreateOrganization, but with IsPublic false, so the id is
            // looked up directly.
            Assert.Contains("添加成功", Post(admin, Admin + "_EditOrganization", "Name", name, "ParentOrganizationId", "1", "IsPublic", "false"));
            string tree = admin.GetStringAsync("Organization/_OrgsTreeData").Result;
            string id = Regex.Match(tree, "\"id\":\"(\\d+)\",\"pId\":\"1\",\"name\":\"" + name + "\"").Groups[1].Value;

            var lisi = SignIn("lisi");
            string members = lisi.GetStringAsync("Organization/OrganizationMemberList?id=" + id).Result;
            Assert.Contains("无权操作", members);
            // The refusal must not leak the private department's name.
            Assert.DoesNotContain(name, members);
            Assert.Contains("无权操作", lisi.GetStringAsync("Organization/_AnnouncementList?organizationId=" + id).Result);
        }

        [Fact]
        public void AFollowGroupIsCreatedRenamedAndDeletedWithinEightCharacters()
        {
            var user = SignIn("lisi");
            // A nine-character name is refused by the eight-character limit.
            Assert.Contains("最多输入8个字符", Post(user, "AddressBook/_EditGroup", "groupId", "0", "groupName", "一二三四五六七八九"));

            string created = Post(user, "AddressBook/_EditGroup", "groupId", "0", "groupName", "同事");
            // The new group's id comes from the GroupId field of the JSON answer.
            string groupId = Regex.Match(created, "\"GroupId\":(\\d+)").Groups[1].Value;
            Assert.Contains("编辑分组成功", Post(user, "AddressBook/_EditGroup", "groupId", groupId, "groupName", "老同事"));
            Assert.Contains("老同事", user.GetStringAsync("AddressBook/_EditGroup?groupId=" + groupId).Result);
            Assert.Contains("删除分组成功", Post(user, "AddressBook/_DeleteGroup", "groupId", groupId));
            // Deleting the same group a second time must fail, since it is already gone.
            Assert.Contains("删除分组失败", Post(user, "AddressBook/_DeleteGroup", "groupId", groupId));
        }
    }
}
