/*
 * Drives the site's task and project features end to end over HTTP as signed-in users, and asserts
 * on the Chinese messages and HTML fragments that the pages return. The private helpers build each
 * form post as a flat list of alternating names and values. They create a personal task, a project
 * or a project task, then recover the new id by matching a link in a list page. Each test signs in
 * its own clients and creates its own items with names from CoreFixture.Unique and dates counted
 * from today. The only shared values are the seeded user ids kept in constants.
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
    /// Tasks (018) and projects (015) over HTTP, against the site that test.sh starts; users
    /// admin (1), zhangsan (2) and lisi (3) as the seed gives them.
    /// </summary>
    public class TaskProjectTests
    {
        /// <summary>
        /// Seeded user ids from the class summary, used as owner and in-charge values and, through
        /// ToString, as form values.
        /// </summary>
        private const long Zhangsan = 2, Lisi = 3;

        /// <summary>Posts name/value pairs (a name may repeat) and gives the answer's body.</summary>
        private static string Date(int days)
        {
            // Gives today's date shifted by the given number of days, at 09:00, in the "yyyy-MM-dd
            // HH:mm" form the task and project forms take. For example, Date(-1) is yesterday at
            // 09:00. Because the hour is fixed, the same offset always yields the same text, so a
            // test can rebuild the expected string itself (see the detail check of Date(6) below).
            return DateTime.Now.Date.AddDays(days).AddHours(9).ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// Returns the first capture group of pattern, parsed as a long. Callers' patterns capture
        /// \d+, and one also reuses this helper to read a JSON count.
        /// </summary>
        private static long IdIn(string page, string pattern)
        {
            Match match = Regex.Match(page, pattern);
            // On no match the test fails, and the message quotes at most the first 400 characters
            // of the page. Math.Min keeps Substring in range for shorter pages.
            Assert.True(match.Success, "not found: " + pattern + " in " + page.Substring(0, Math.Min(400, page.Length)));
            return long.Parse(match.Groups[1].Value);
        }

        /// <summary>Creates a personal task of the signed-in user and gives its id.</summary>
        private static long CreateTask(HttpClient client, long userId, string name, string start, string finish, long incharge, params string[] more)
        {
            // Names and values alternate. The pairs in more are appended after the defaults in the
            // same order, so a name may appear twice.
            var pairs = new List<string> { "OwnerId", userId.ToString(), "TenantTypeId", "User", "Name", name, "DateToStart", start, "DateToFinish", finish, "UserIncharge_UserId", incharge.ToString() };
            pairs.AddRange(more);
            Assert.Contains("创建成功", Post(client, "Task/_Create", pairs.ToArray()));
            // Finds the id from a detail link whose text is exactly the name, after narrowing the
            // list by keyword. The name goes into the regex unescaped, so it must contain no regex
            // metacharacters.
            return IdIn(Get(client, "Task/_PartneredTasks?keyword=" + Uri.EscapeDataString(name)), @"_Detail\?taskId=(\d+)"">" + name + "<");
        }

        private static long CreateProject(HttpClient client, string name, params string[] more)
        {
            // Default project: public, zhangsan in charge and the only member, starting today,
            // finishing in 30 days, and started at once. Extra pairs come after these, so a
            // repeated name adds a value rather than replacing one.
            var pairs = new List<string> { "Name", name, "IsPublic", "true", "UserInCharge_UserId", Zhangsan.ToString(), "MemberIds_UserId", Zhangsan.ToString(), "DateStarted", Date(0), "DateToFinish", Date(30), "isStartedNow", "true" };
            pairs.AddRange(more);
            Assert.Contains("新建项目成功", Post(client, "Project/_CreateProject", pairs.ToArray()));
            // The id comes from the "/Project/{id}" link in MyProjectList whose text is the name.
            return IdIn(Get(client, "Project/MyProjectList"), @"/Project/(\d+)"">" + name + "<");
        }

        private static long CreateProjectTask(HttpClient client, long projectId, string name, long incharge)
        {
            // TenantTypeId "Project" with the project id as OwnerId makes the task belong to the
            // project. It runs from today 09:00 to five days later.
            Assert.Contains("创建成功", Post(client, "Task/_Create", "OwnerId", projectId.ToString(), "TenantTypeId", "Project", "Name", name, "DateToStart", Date(0), "DateToFinish", Date(5), "UserIncharge_UserId", incharge.ToString()));
            // Looked up in the project's own task list, not the user's partnered tasks.
            return IdIn(Get(client, "Task/_TenantListTasks?tenantTypeId=Project&tenantId=" + projectId), @"_Detail\?taskId=(\d+)"">" + name + "<");
        }

        [Fact]
        public void AProjectsSecondUserGetsATaskSubmitsItAndTheFirstFinishesIt()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            string name = CoreFixture.Unique("项目");
            long projectId = CreateProject(zhangsan, name);
            // The edit posts lisi as the member. This lets him be put in charge of a project task,
            // and the last assertion checks that he appears among the members.
            Assert.Contains("修改成功", Post(zhangsan, "Project/_EditProject", "Id", projectId.ToString(), "Name", name, "IsPublic", "true", "UserInCharge_UserId", Zhangsan.ToString(), "MemberIds_UserId", Lisi.ToString(), "DateStarted", Date(0), "DateToFinish", Date(30)));

            // A second task, for zhangsan, brings the project to two tasks, so the final "1 / 2"
            // count tells finished tasks apart from all tasks.
            long lisisTask = CreateProjectTask(zhangsan, projectId, CoreFixture.Unique("任务"), Lisi);
            CreateProjectTask(zhangsan, projectId, CoreFixture.Unique("任务"), Zhangsan);

            // Putting lisi in charge leaves him a notice linking to the task. The single quote
            // matches how the notice list quotes its href.
            Assert.Contains("_Detail?taskId=" + lisisTask + "'", Get(lisi, "MessageCenter/_NoticeList"));
            // The notice's link opens the task as a page on the site layout with the task script; loaded by script, the detail alone.
            string page = Get(lisi, "Task/_Detail?taskId=" + lisisTask);
            Assert.Contains("<ul class=\"menu\">", page);
            Assert.Contains("id=\"task-message\"", page);
            // The same URL with the X-Requested-With: XMLHttpRequest header, which marks a script
            // request, must return the detail without the layout menu.
            var byScript = new HttpRequestMessage(HttpMethod.Get, "Task/_Detail?taskId=" + lisisTask);
            byScript.Headers.Add("X-Requested-With", "XMLHttpRequest");
            Assert.DoesNotContain("<ul class=\"menu\">", lisi.SendAsync(byScript).Result.Content.ReadAsStringAsync().Result);
            // The task spans today 09:00 to day 5, so the calendar panel for two days ahead falls
            // inside it and lists the task.
            Assert.Contains("_Detail?taskId=" + lisisTask + "\"", Get(lisi, "Task/_UserCalendarTaskPanel?date=" + DateTime.Now.AddDays(2).ToString("yyyy-MM-dd")));

            // Lisi, who is in charge, submits the task; zhangsan, who created it, then finishes
            // it.
            Assert.Contains("操作成功", Post(lisi, "Task/_Submit?taskId=" + lisisTask));
            Assert.Contains("操作成功", Post(zhangsan, "Task/_Finish?taskId=" + lisisTask));

            string home = Get(zhangsan, "Project/" + projectId);
            // One of the project's two tasks is finished.
            Assert.Contains("已完成 <span class=\"finished-task-count\">1</span> / 共 <span class=\"task-count\">2</span>", home);
            Assert.Contains("李四", Get(zhangsan, "Project/ProjectMembers?projectId=" + projectId));
        }

        [Fact]
        public void ATaskEndingBeforeItStartsIsRefusedOnCreateAndOnEdit()
        {
            var zhangsan = SignIn("zhangsan");
            string name = CoreFixture.Unique("任务");
            // Here the finish date (day 1) comes before the start date (day 3), so create is
            // refused, and the name must not turn up in a search afterwards.
            Assert.Contains("截止时间必须在开始时间之后", Post(zhangsan, "Task/_Create", "OwnerId", "2", "TenantTypeId", "User", "Name", name, "DateToStart", Date(3), "DateToFinish", Date(1), "UserIncharge_UserId", "2"));
            Assert.DoesNotContain(name, Get(zhangsan, "Task/_PartneredTasks?keyword=" + Uri.EscapeDataString(name)));

            long taskId = CreateTask(zhangsan, Zhangsan, name, Date(1), Date(3), Zhangsan);
            // The task runs from day 1 to day 3. Moving the finish to day 0, or the start to day
            // 4, crosses the other end, and each is refused with its own message.
            Assert.Contains("截止时间必须在开始时间之后", Post(zhangsan, "Task/_UpdateDateToFinish", "taskId", taskId.ToString(), "dateToFinish", Date(0)));
            Assert.Contains("开始时间必须在截止时间之前", Post(zhangsan, "Task/_UpdateDateToStart", "taskId", taskId.ToString(), "dateToStart", Date(4)));
        }

        [Fact]
        public void TheTasksFieldsChangeAndTheDetailShowsThem()
        {
            var zhangsan = SignIn("zhangsan");
            long taskId = CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("任务"), Date(0), Date(3), Zhangsan);
            string id = taskId.ToString();
            string newName = CoreFixture.Unique("改名");

            // Some updates are checked by their reply; the others are checked only through the
            // detail page below.
            Assert.Contains("更新成功", Post(zhangsan, "Task/_UpdateName", "taskId", id, "value", newName));
            Post(zhangsan, "Task/_UpdateDescription", "taskId", id, "value", "新的描述");
            Assert.Contains("更新成功", Post(zhangsan, "Task/_UpdateDateToFinish", "taskId", id, "dateToFinish", Date(6)));
            Assert.Contains("更新成功", Post(zhangsan, "Task/_UpdateWorkingHours", "taskId", id, "hours", "3.5"));
            Post(zhangsan, "Task/_UpdatePrivateStatus", "taskId", id, "isPrivate", "true");
            Post(zhangsan, "Task/_UpdateUserIncharge", "taskId", id, "userIncharge", Lisi.ToString());

            string detail = Get(zhangsan, "Task/_Detail?taskId=" + id);
            Assert.Contains(newName, detail);
            Assert.Contains("新的描述", detail);
            // Date(6) posted above becomes day 6 at 09:00, and the detail shows the same text.
            Assert.Contains(DateTime.Now.Date.AddDays(6).ToString("yyyy-MM-dd") + " 09:00", detail);
            Assert.Contains("value=\"3.5\"", detail);
            Assert.Contains("checked /> 私有", detail);
            Assert.Contains("负责人：<span class=\"task-manager\">李四</span>", detail);
            // The description change also shows up in the task's activity on the detail page.
            Assert.Contains("的描述已经更新", detail);
        }

        [Fact]
        public void PartnersAndViewersAreAddedRemovedAndAPartnerQuits()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            long taskId = CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("任务"), Date(0), Date(3), Zhangsan);
            string id = taskId.ToString();

            // Viewers and partners are separate lists: each is checked through lisi's own list
            // page.
            Post(zhangsan, "Task/_AddViewers", "taskId", id, "memberIds", Lisi.ToString());
            Assert.Contains("_Detail?taskId=" + id + "\"", Get(lisi, "Task/_ViewedTasks"));
            Assert.Contains("移除成功", Post(zhangsan, "Task/_RemoveViewer", "taskId", id, "memberId", Lisi.ToString()));
            Assert.DoesNotContain("_Detail?taskId=" + id + "\"", Get(lisi, "Task/_ViewedTasks"));

            Post(zhangsan, "Task/_AddPartners", "taskId", id, "memberIds", Lisi.ToString());
            Assert.Contains("_Detail?taskId=" + id + "\"", Get(lisi, "Task/_PartneredTasks"));
            // The regex cuts out the partners list up to its first </ul>, so 李四 elsewhere on the
            // page does not count. (.|\n) is used because . does not match a newline by default.
            Assert.Contains("李四", Regex.Match(Get(zhangsan, "Task/_Detail?taskId=" + id), "task-partners\">(.|\n)*?</ul>").Value);

            Assert.Contains("您已成功退出任务", Post(lisi, "Task/_Quit?taskId=" + id));
            string detail = Get(zhangsan, "Task/_Detail?taskId=" + id);
            // The same region is checked after the quit, while the activity text records that he
            // left.
            Assert.DoesNotContain("李四", Regex.Match(detail, "task-partners\">(.|\n)*?</ul>").Value);
            Assert.Contains("已退出任务", detail);
        }

        [Fact]
        public void AnUploadedFileIsAttachedAndRemoved()
        {
            var zhangsan = SignIn("zhangsan");
            long taskId = CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("任务"), Date(0), Date(3), Zhangsan);
            string fileName = CoreFixture.Unique("note");
            // A fixed boundary lets the Content-Type header below be written by hand with the same
            // value.
            var upload = new MultipartFormDataContent("tasktestboundary");
            // Mono's form reader takes the boundary only when it is not quoted, as HttpClient writes it.
            upload.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("multipart/form-data; boundary=tasktestboundary");
            var file = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("hello"));
            // The form field is named "file", and the filename carries the unique name plus
            // ".txt", which the history page title repeats.
            file.Headers.Add("Content-Disposition", "form-data; name=\"file\"; filename=\"" + fileName + ".txt\"");
            file.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("text/plain");
            upload.Add(file);
            // The upload reply is read as JSON, and its "id" number is taken as the attachment id.
            long attachmentId = IdIn(zhangsan.PostAsync("Attachment/Upload", upload).Result.Content.ReadAsStringAsync().Result, @"""id"":(\d+)");

            Assert.Contains("操作成功", Post(zhangsan, "Task/_UploadTaskAttachments?taskId=" + taskId, "attachmentIds", attachmentId.ToString()));
            Assert.Contains(fileName, Get(zhangsan, "Task/_Detail?taskId=" + taskId));
            Assert.Contains(fileName + ".txt 的历史版本", Get(zhangsan, "Attachment/History?id=" + attachmentId));
            Assert.Contains("移除成功", Post(zhangsan, "Task/_RemoveTaskAttachment?taskId=" + taskId + "&attachmentId=" + attachmentId));
            Assert.DoesNotContain(fileName, Get(zhangsan, "Task/_Detail?taskId=" + taskId));
            // Removing an id that is not attached to this task, here 1, gets the not-found message
            // instead of a success.
            Assert.Contains("没有找到要移除的附件", Post(zhangsan, "Task/_RemoveTaskAttachment?taskId=" + taskId + "&attachmentId=1"));
        }

        [Fact]
        public void OnlyTheCreatorFinishesOrRestartsASubmittedTask()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            // Zhangsan creates the task and puts lisi in charge of it, so the two roles differ.
            long taskId = CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("任务"), Date(0), Date(3), Lisi);
            string url = "?taskId=" + taskId;

            Assert.Contains("操作成功", Post(lisi, "Task/_Submit" + url));
            // A second submit is refused as a repeat.
            Assert.Contains("任务已提交，请勿重复操作", Post(lisi, "Task/_Submit" + url));
            // Only the absence of a success reply is checked when lisi tries to finish.
            Assert.DoesNotContain("操作成功", Post(lisi, "Task/_Finish" + url));
            Assert.Contains("待确认", Get(zhangsan, "Task/_Detail" + url));

            Assert.Contains("操作成功", Post(zhangsan, "Task/_Finish" + url));
            Assert.Contains("任务已完成，请勿重复操作", Post(zhangsan, "Task/_Finish" + url));
            Assert.Contains("已完成", Get(zhangsan, "Task/_Detail" + url));
            Assert.Contains("任务完成了（状态：已完成）", Get(zhangsan, "Task/_Detail" + url));
            // A lower bound: further notices about the task do not break the check.
            Assert.True(Regex.Matches(Get(lisi, "MessageCenter/_NoticeList"), "_Detail\\?taskId=" + taskId + "'").Count >= 2);

            // The creator can move a finished task back to in progress.
            Assert.Contains("操作成功", Post(zhangsan, "Task/_Start" + url));
            Assert.Contains("进行中", Get(zhangsan, "Task/_Detail" + url));
            Assert.Contains("任务重新开始了（状态：进行中）", Get(zhangsan, "Task/_Detail" + url));
        }

        [Fact]
        public void OverdueTasksAndTheDaysScheduleAreCounted()
        {
            var zhangsan = SignIn("zhangsan");
            string name = CoreFixture.Unique("超期");
            // The task ran from three days ago to yesterday, so it is already overdue.
            long overdue = CreateTask(zhangsan, Zhangsan, name, Date(-3), Date(-1), Zhangsan);

            Assert.Contains("_Detail?taskId=" + overdue + "\"", Get(zhangsan, "Task/_UserOverdueTasks?userId=2"));
            // Lisi asking for user 2's overdue tasks gets a refusal and no link to the task.
            string othersOverdue = Get(SignIn("lisi"), "Task/_UserOverdueTasks?userId=2");
            Assert.Contains("无权操作", othersOverdue);
            Assert.DoesNotContain("_Detail?taskId=" + overdue + "\"", othersOverdue);
            Assert.Contains("已超期", Get(zhangsan, "Task/_PartneredTasks?status=Overdue&keyword=" + Uri.EscapeDataString(name)));
            // An overdue task does not appear under the Started filter.
            Assert.DoesNotContain(name, Get(zhangsan, "Task/_PartneredTasks?status=Started&keyword=" + Uri.EscapeDataString(name)));

            // Forty days ahead, a new task from day 39 to day 41 covers that date, so the count
            // must rise by exactly one. This assumes nothing else adds a task on that day between
            // the two reads.
            string day = DateTime.Now.AddDays(40).ToString("yyyy-MM-dd");
            long before = IdIn(Get(zhangsan, "Task/_TaskScheduleStatistic?date=" + day), @"""tasksCount"":(\d+)");
            CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("日程"), Date(39), Date(41), Zhangsan);
            Assert.Equal(before + 1, IdIn(Get(zhangsan, "Task/_TaskScheduleStatistic?date=" + day), @"""tasksCount"":(\d+)"));
        }

        [Fact]
        public void ATasksReminderFollowsItsStartAndGoesWhenItIsFinished()
        {
            var zhangsan = SignIn("zhangsan");
            // Next(300) gives 0 to 299, so the task starts 200 to 499 days ahead. This keeps its
            // dates, and the reminder text searched below, apart from those of other runs.
            int day = 200 + new Random().Next(300);
            long taskId = CreateTask(zhangsan, Zhangsan, CoreFixture.Unique("提醒"), Date(day), Date(day + 2), Zhangsan);
            // Sets a real-time reminder at the task's start; the reply's JSON carries MessageType
            // 1.
            Assert.Contains("\"MessageType\":1", Post(zhangsan, "MessageCenter/Reminder", "tenantId", taskId.ToString(), "tenantTypeId", "Task", "dateTime", Date(day), "reminderType", "RealTime"));

            // The new start is a day later at 10:00. Date never produces that time, so finding it
            // in the reminder list shows the reminder moved with the start.
            string moved = DateTime.Now.Date.AddDays(day + 1).ToString("yyyy-MM-dd") + " 10:00";
            Post(zhangsan, "Task/_UpdateDateToStart", "taskId", taskId.ToString(), "dateToStart", moved);
            Assert.Contains(moved, Get(zhangsan, "MessageCenter/_ReminderList"));

            // Once the task is finished, its reminder must be gone from the list.
            Post(zhangsan, "Task/_Finish?taskId=" + taskId);
            Assert.DoesNotContain(moved, Get(zhangsan, "MessageCenter/_ReminderList"));
        }

        [Fact]
        public void ATasksReminderSetThroughItsPageIsStored()
        {
            var zhangsan = SignIn("zhangsan");
            int day = 200 + new Random().Next(300);
            string name = CoreFixture.Unique("提醒");
            long taskId = CreateTask(zhangsan, Zhangsan, name, Date(day), Date(day + 2), Zhangsan);
            string page = Get(zhangsan, "Task/_Detail?taskId=" + taskId);
            Assert.Contains("未设置提醒", page);

            // What the page's reminder form posts: its hidden fields and the chosen lead time (1小时前).
            Match form = Regex.Match(page, @"<form class=""ajax reminder"" method=""post"" action=""([^""]+)""[\s\S]*?</form>");
            Assert.True(form.Success, "no reminder form");
            var fields = new List<string>();
            // Collects every hidden input as a name and value, decoding HTML entities in the value
            // the way a browser would before posting.
            foreach (Match input in Regex.Matches(form.Value, @"<input type=""hidden"" name=""(\w+)"" value=""([^""]*)"""))
            {
                fields.Add(input.Groups[1].Value);
                fields.Add(WebUtility.HtmlDecode(input.Groups[2].Value));
            }
            // The lead-time choice is appended after the hidden fields.
            fields.AddRange(new[] { "reminderType", "60" });
            // The action is rooted at the site, so its leading slash is trimmed to make it
            // relative like the other paths given to Post.
            Assert.Contains("\"MessageType\":1", Post(zhangsan, form.Groups[1].Value.TrimStart('/'), fields.ToArray()));

            Assert.Contains("提醒：1小时前", Get(zhangsan, "Task/_Detail?taskId=" + taskId));
            Assert.Contains(">" + name + "</a>", Get(zhangsan, "MessageCenter/_ReminderList"));
        }

        [Fact]
        public void FinishingAProjectFinishesItsTasksAndDeletingItDeletesThem()
        {
            var zhangsan = SignIn("zhangsan");
            string name = CoreFixture.Unique("项目");
            long projectId = CreateProject(zhangsan, name);
            string taskName = CoreFixture.Unique("任务");
            long taskId = CreateProjectTask(zhangsan, projectId, taskName, Zhangsan);

            // The status reply must contain "100". Finishing the project also finishes its task
            // and moves the project to the finished list.
            Assert.Contains("\"100\"", Post(zhangsan, "Project/_UpdateProjectStatus", "projectId", projectId.ToString(), "projectStatus", "Finished"));
            Assert.Contains("已完成", Get(zhangsan, "Task/_Detail?taskId=" + taskId));
            Assert.Contains(name, Get(zhangsan, "Project/MyFinishedProjectList"));
            Assert.DoesNotContain(name, Get(zhangsan, "Project/MyProjectList"));

            Assert.Contains("删除成功", Post(zhangsan, "Project/_DeleteProject?projectId=" + projectId));
            Assert.DoesNotContain(taskName, Get(zhangsan, "Task/_TenantListTasks?tenantTypeId=Project&tenantId=" + projectId));
            // Deleting the project also deletes the task, so its detail request ends at
            // /Error/404. RequestMessage.RequestUri is the final address after HttpClient follows
            // redirects.
            Assert.EndsWith("/Error/404", zhangsan.GetAsync("Task/_Detail?taskId=" + taskId).Result.RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void ManagersProgressAnnouncementsAndSpectatorsOfAProject()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            string name = CoreFixture.Unique("项目");
            // The extra pair makes lisi a spectator, so the project appears in his spectator list.
            long projectId = CreateProject(zhangsan, name, "Spectators_UserId", Lisi.ToString());
            string id = projectId.ToString();

            Assert.Contains(name, Get(lisi, "Project/MySpectatorProjectList"));
            // The administrator (user 1) is not a member of the project, so he cannot be made a
            // manager.
            Assert.Contains("因为不是本团队的成员,以下用户未能设置为管理员: [管理员]", Post(zhangsan, "Project/_SetManagers", "projectId", id, "managerIds_UserId", "1"));

            Assert.Contains("\"40\"", Post(zhangsan, "Project/_UpdateProgress", "projectId", id, "progress", "40"));
            // The spectator's attempt to set 90 leaves the home page showing zhangsan's 40%.
            Post(lisi, "Project/_UpdateProgress", "projectId", id, "progress", "90");
            Assert.Contains("40%", Get(zhangsan, "Project/" + id));

            string body = CoreFixture.Unique("公告");
            // A new announcement appears both in the announcement list and on the project home.
            Post(zhangsan, "Project/_CreateAnnouncement", "projectId", id, "announcementBody", body);
            Assert.Contains(body, Get(zhangsan, "Project/_AnnouncementList?projectId=" + id));
            Assert.Contains(body, Get(zhangsan, "Project/" + id));
        }

        [Fact]
        public void TheAdministratorFindsProjectsByName()
        {
            var zhangsan = SignIn("zhangsan");
            string name = CoreFixture.Unique("项目");
            CreateProject(zhangsan, name);

            // The admin signs in and then also logs in to the control panel before opening the
            // project admin page.
            var admin = SignIn("admin", "Admin@123");
            Post(admin, "ControlPanel/Login", "UserName", "admin", "Password", "Admin@123");
            Assert.Contains(name, Get(admin, "Project/ProjectAdmin/ManageProjects?keyword=" + Uri.EscapeDataString(name)));
            // The same search made by zhangsan must not list the project.
            Assert.DoesNotContain(name, zhangsan.GetAsync("Project/ProjectAdmin/ManageProjects?keyword=" + Uri.EscapeDataString(name)).Result.Content.ReadAsStringAsync().Result);
        }
    }
}
