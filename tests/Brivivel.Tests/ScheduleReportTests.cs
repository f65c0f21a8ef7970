/*
 * Drives the schedule and report screens of the running site over HTTP as the seeded users
 * zhangsan and lisi. Each user gets a signed-in client that does not follow redirects, so a
 * refused request shows up as a redirect's Location header rather than the page it leads to. The
 * helpers create a schedule with a one-hour span and find the ids of created schedules and reports
 * by running regular expressions over the site's list output. Each test acts as one user and
 * checks what the other one sees. The tests use days 3, 4 and 5 ahead of today, and names from
 * CoreFixture.Unique, which the list regexes then look for.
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
    /// Schedules (017) and work reports (016) on the site that test.sh starts, over HTTP, between
    /// the seeded users zhangsan (2) and lisi (3).
    /// </summary>
    public class ScheduleReportTests
    {
        /// <summary>
        /// Uses the shared sign-in with its default password, but turns off redirects so tests can
        /// read the Location header, as the private-schedule and report-edit checks do.
        /// </summary>
        private static HttpClient SignIn(string userName)
        {
            return Site.SignIn(userName, allowAutoRedirect: false);
        }

        private static string CreateSchedule(HttpClient client, string name, DateTime start, params string[] more)
        {
            // Fields alternate name and value. Id 0 posts a new schedule. The end is always one
            // hour after the start, both given to the minute, and user 2 is always the person in
            // charge. Example: a start of day plus 10 hours gives 10:00 to 11:00.
            var fields = new List<string> { "Id", "0", "Name", name, "DateTimeStart", start.ToString("yyyy-MM-dd HH:mm"),
                "DateTimeEnd", start.AddHours(1).ToString("yyyy-MM-dd HH:mm"), "UserInCharge_UserId", "2" };
            // Extra name/value pairs, such as members or a reminder type, are appended after the
            // fixed ones and go in the same form.
            fields.AddRange(more);
            return Post(client, "Schedule/CreateSchedule", fields.ToArray());
        }

        private static long ScheduleId(HttpClient client, string memberId, DateTime day, string name)
        {
            // Asks for a single day's schedules of one member and keeps the answer as raw text,
            // without parsing it.
            string list = Post(client, "Schedule/GetSchedules", "startDate", day.ToString("yyyy-MM-dd"), "endDate", day.ToString("yyyy-MM-dd"), "memberIds", memberId);
            // The name goes into the pattern unescaped, so it must hold no regex metacharacters.
            // The id must directly precede the title in the answer's JSON.
            Match match = Regex.Match(list, "\"id\":(\\d+),\"title\":\"" + name + "\"");
            // On no match, the whole answer becomes the failure message, which shows what the site
            // returned.
            Assert.True(match.Success, list);
            return long.Parse(match.Groups[1].Value);
        }

        private static long ReportId(HttpClient client, string reportType, string subjectEnd)
        {
            string list = Get(client, "Report/_ReportList?reportType=" + reportType);
            // Takes the id from the first detail link whose text ends with subjectEnd, with no tag
            // in between. Example: for today's daily report, subjectEnd is the month and day
            // followed by the daily suffix.
            Match match = Regex.Match(list, "_Detail\\?reportId=(\\d+)\">[^<]*" + subjectEnd + "<");
            Assert.True(match.Success, list);
            return long.Parse(match.Groups[1].Value);
        }

        [Fact]
        public void TwoSchedulesWithAMemberAndRemindersReachTheMember()
        {
            // Each user has a separate client and cookie container, so both sessions run side by
            // side.
            HttpClient zhangsan = SignIn("zhangsan"), lisi = SignIn("lisi");
            DateTime day = DateTime.Today.AddDays(3);
            string first = CoreFixture.Unique("周会"), second = CoreFixture.Unique("评审");

            // zhangsan creates both schedules with lisi (3) as a member; only the first one asks
            // for a 15-minute reminder.
            Assert.Contains("创建成功", CreateSchedule(zhangsan, first, day.AddHours(10), "memberIds_UserId", "3", "reminderType", "15"));
            Assert.Contains("创建成功", CreateSchedule(zhangsan, second, day.AddHours(14), "memberIds_UserId", "3"));

            // Finding both schedules in lisi's own view shows that membership reached him; the
            // second call is made only for its assertion.
            long firstId = ScheduleId(lisi, "3", day, first);
            ScheduleId(lisi, "3", day, second);
            // By organization alone: the company (1) holds both users.
            Assert.Contains(second, Post(lisi, "Schedule/GetSchedules", "startDate", day.ToString("yyyy-MM-dd"), "endDate", day.ToString("yyyy-MM-dd"), "orgIds", "1"));
            // zhangsan's detail shows his 15-minute reminder, while lisi's detail of the same
            // schedule shows none until he posts his own below.
            Assert.Contains("提醒：15分钟前", Get(zhangsan, "Schedule/ScheduleDetail?scheduleId=" + firstId));

            string detail = Get(lisi, "Schedule/ScheduleDetail?scheduleId=" + firstId);
            Assert.Contains(first, detail);
            Assert.Contains("未设置提醒", detail);
            // lisi sets his own reminder on the schedule by its id and type, at its start time,
            // with a 30-minute lead.
            Post(lisi, "MessageCenter/Reminder", "tenantId", firstId.ToString(), "tenantTypeId", "Schedule",
                "dateTime", day.AddHours(10).ToString("yyyy-MM-dd HH:mm"), "reminderType", "30");
            Assert.Contains("提醒：30分钟前", Get(lisi, "Schedule/ScheduleDetail?scheduleId=" + firstId));
        }

        [Fact]
        public void AScheduleIsEditedInLineItsMembersChangeAndOnlyAMemberDeletesIt()
        {
            HttpClient zhangsan = SignIn("zhangsan"), lisi = SignIn("lisi");
            // admin needs its own password, so it signs in through Site.SignIn directly instead of
            // the local helper.
            HttpClient admin = Site.SignIn("admin", "Admin@123", allowAutoRedirect: false);
            DateTime day = DateTime.Today.AddDays(4);
            string name = CoreFixture.Unique("私密");

            // An end one hour before the start must be refused with the time-order message.
            Assert.Contains("起始时间必须早于截止时间", Post(zhangsan, "Schedule/CreateSchedule", "Name", name,
                "DateTimeStart", day.AddHours(11).ToString("yyyy-MM-dd HH:mm"), "DateTimeEnd", day.AddHours(10).ToString("yyyy-MM-dd HH:mm")));
            // The valid schedule runs from 9:00 to 10:00 on day plus 4, with zhangsan in charge
            // and no members.
            CreateSchedule(zhangsan, name, day.AddHours(9));
            long id = ScheduleId(zhangsan, "2", day, name);
            try
            {
                // IsRepeat true with no repeat type must be refused. The finally block resets
                // IsRepeat to false even if this assertion fails.
                Assert.Contains("必须指定重复类型", Post(zhangsan, "Schedule/EditSchedule", "Id", id.ToString(), "Name", name, "DateTimeStart", day.AddHours(9).ToString("yyyy-MM-dd HH:mm"),
                    "DateTimeEnd", day.AddHours(10).ToString("yyyy-MM-dd HH:mm"), "UserInCharge_UserId", "2", "IsRepeat", "true"));
            }
            finally
            {
                // A repeating schedule stored without its type would keep every later calendar query of its members busy.
                Post(zhangsan, "Schedule/EditSchedule", "Id", id.ToString(), "Name", name, "DateTimeStart", day.AddHours(9).ToString("yyyy-MM-dd HH:mm"),
                    "DateTimeEnd", day.AddHours(10).ToString("yyyy-MM-dd HH:mm"), "UserInCharge_UserId", "2", "IsRepeat", "false");
            }

            // The private flag is switched by an in-line edit of the single property named in the
            // query string.
            Assert.Contains("已设置为私密日程", Post(zhangsan, "Schedule/EditScheduleInLine?id=" + id + "&propertyName=IsPrivate", "IsPrivate", "true"));
            // lisi querying zhangsan's (2) calendar must see the private label, and opening the
            // detail must redirect him to a system message page.
            Assert.Contains("私密日程", Post(lisi, "Schedule/GetSchedules", "startDate", day.ToString("yyyy-MM-dd"), "endDate", day.ToString("yyyy-MM-dd"), "memberIds", "2"));
            Assert.Contains("SystemMessage", lisi.GetAsync("Schedule/ScheduleDetail?scheduleId=" + id).Result.Headers.Location.ToString());

            // Once lisi is added as a member he can open the detail, and removing him again must
            // report success.
            Post(zhangsan, "Schedule/AddScheduleMembers", "scheduleId", id.ToString(), "strMemberIds", "3");
            Assert.Contains(name, Get(lisi, "Schedule/ScheduleDetail?scheduleId=" + id));
            Assert.Contains("移除成功", Post(zhangsan, "Schedule/RemoveMember", "scheduleId", id.ToString(), "memberId", "3"));

            // admin, who is neither in charge nor a member, is refused the delete. zhangsan then
            // succeeds, after which the day's list no longer holds the name.
            Assert.Contains("您没有权限删除该日程", Post(admin, "Schedule/DeleteSchedule", "scheduleId", id.ToString()));
            Assert.Contains("删除成功", Post(zhangsan, "Schedule/DeleteSchedule", "scheduleId", id.ToString()));
            Assert.DoesNotContain(name, Post(zhangsan, "Schedule/GetSchedules", "startDate", day.ToString("yyyy-MM-dd"), "endDate", day.ToString("yyyy-MM-dd"), "memberIds", "2"));
        }

        [Fact]
        public void EditingAScheduleMovesItsRemindersAndHandsItToTheNewPersonInCharge()
        {
            HttpClient zhangsan = SignIn("zhangsan"), lisi = SignIn("lisi");
            DateTime day = DateTime.Today.AddDays(5);
            string name = CoreFixture.Unique("改期");
            // Starts at day plus 5, 10:00, with lisi as a member and a 15-minute reminder.
            CreateSchedule(zhangsan, name, day.AddHours(10), "memberIds_UserId", "3", "reminderType", "15");
            long id = ScheduleId(zhangsan, "2", day, name);

            // The edit moves the schedule one day later to 9:00 and hands it to lisi (3), keeping
            // him as a member.
            Assert.Contains("编辑成功", Post(zhangsan, "Schedule/EditSchedule", "Id", id.ToString(), "Name", name,
                "DateTimeStart", day.AddDays(1).AddHours(9).ToString("yyyy-MM-dd HH:mm"), "DateTimeEnd", day.AddDays(1).AddHours(10).ToString("yyyy-MM-dd HH:mm"),
                "UserInCharge_UserId", "3", "memberIds_UserId", "3"));
            // zhangsan's reminder list must now carry the new start time, which shows the reminder
            // followed the move.
            Assert.Contains(day.AddDays(1).AddHours(9).ToString("yyyy-MM-dd HH:mm"), Get(zhangsan, "MessageCenter/_ReminderList"));
            // The in-charge element of the detail, as lisi sees it, must show his display name.
            Assert.Contains("李四", Regex.Match(Get(lisi, "Schedule/ScheduleDetail?scheduleId=" + id), "schedule-incharge\">([^<]*)<").Groups[1].Value);
        }

        [Fact]
        public void DailyAndWeeklyReportsGoToTheAuditorWhoRatesOne()
        {
            HttpClient zhangsan = SignIn("zhangsan"), lisi = SignIn("lisi");
            string daily = CoreFixture.Unique("日报内容"), weekly = CoreFixture.Unique("周报内容");

            // The create form must carry the unobtrusive-validation required rule on the body
            // before anything is posted.
            Assert.Contains("data-val-required=\"请填写报告内容\"", Get(zhangsan, "Report/_Create?reportType=Daily"));
            // Both reports take lisi (3) as auditor and today as the date occurred.
            Assert.Contains("提交成功", Post(zhangsan, "Report/_Create", "ReportType", "Daily", "DateOccured", DateTime.Today.ToString("yyyy-MM-dd"), "Body", daily, "AuditorId_UserId", "3"));
            Assert.Contains("提交成功", Post(zhangsan, "Report/_Create", "ReportType", "Weekly", "DateOccured", DateTime.Today.ToString("yyyy-MM-dd"), "Body", weekly, "AuditorId_UserId", "3"));

            // A daily subject ends with its date's month and day plus a suffix, so today's report
            // is found by that ending. The weekly report is found by its suffix alone and opened
            // as lisi.
            long dailyId = ReportId(zhangsan, "Daily", DateTime.Today.ToString("MM月dd日") + "工作日报");
            Assert.Contains(weekly, Get(lisi, "Report/_Detail?reportId=" + ReportId(zhangsan, "Weekly", "工作周报")));

            string detail = Get(lisi, "Report/_Detail?reportId=" + dailyId);
            Assert.Contains(daily, detail);
            Assert.Contains("尚未审核", detail);
            // lisi, as auditor, rates the report 4 through the common rating endpoint, naming
            // zhangsan (2) as the owner.
            Assert.Contains("评价成功", Post(lisi, "Common/Rating", "objectId", dailyId.ToString(), "tenantTypeId", "Report", "ownerId", "2", "rating", "4"));
            Assert.Contains("评分：4 星", Get(zhangsan, "Report/_Detail?reportId=" + dailyId));
            // lisi's view of zhangsan's reports must mark them as submitted.
            Assert.Contains("已提交", Get(lisi, "Report/_UserReports?userId=2"));
        }

        [Fact]
        public void OnlyTheAuthorEditsAReportAndItsReceiversAndAttachmentsChange()
        {
            HttpClient zhangsan = SignIn("zhangsan"), lisi = SignIn("lisi");
            string body = CoreFixture.Unique("内容");
            // Dated ten days back, so its subject ending differs from the reports the other test
            // dates today.
            Post(zhangsan, "Report/_Create", "ReportType", "Daily", "DateOccured", DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), "Body", body, "AuditorId_UserId", "3");
            long id = ReportId(zhangsan, "Daily", DateTime.Today.AddDays(-10).ToString("MM月dd日") + "工作日报");
            string detail = "Report/_Detail?reportId=" + id;

            // lisi is the auditor, not the author, so a body edit redirects him to a system
            // message page. PostForm returns the raw response so its Location can be read.
            Assert.Contains("SystemMessage", PostForm(lisi, "Report/_UpdateBody?reportId=" + id, "value", "x").Headers.Location.ToString());
            // The author changes the subject, then the body, then adds user 1 as a receiver. The
            // receiver must show on the detail by display name, and lisi must see the new body.
            Post(zhangsan, "Report/_UpdateSubject?reportId=" + id, "value", body + "标题");
            Post(zhangsan, "Report/_UpdateBody?reportId=" + id, "value", body + "改");
            Post(zhangsan, "Report/_AddReceivers?reportId=" + id, "receiverIds", "1");
            Assert.Contains("管理员", Get(zhangsan, detail));
            Assert.Contains(body + "改", Get(lisi, detail));
            Post(zhangsan, "Report/_RemoveReceiver?reportId=" + id, "receiverId", "1");
            Assert.DoesNotContain("管理员", Get(zhangsan, detail));

            // An empty attachment list and an attachment id not on the report are each refused
            // with their own message.
            Assert.Contains("未选择任何附件", Post(zhangsan, "Report/_UploadAttachments?reportId=" + id, "attachmentIds", ""));
            Assert.Contains("没有找到要移除的附件", Post(zhangsan, "Report/_RemoveAttachment?reportId=" + id, "attachmentId", "1"));

            // A receiver made the auditor leaves the receivers.
            Post(zhangsan, "Report/_AddReceivers?reportId=" + id, "receiverIds", "1");
            Post(zhangsan, "Report/_UpdateAuditor", "reportId", id.ToString(), "auditorId", "1");
            string page = Get(zhangsan, detail);
            Assert.Contains("审批人：<span class=\"report-auditor\">管理员</span>", page);
            // Singleline lets the dot cross line breaks inside the list, and the lazy match stops
            // at the first closing ul, so only the receivers are searched.
            Assert.DoesNotContain("管理员", Regex.Match(page, "report-receivers\">(.*?)</ul>", RegexOptions.Singleline).Groups[1].Value);

            // A second delete of the same id must answer that no report was found.
            Assert.Contains("删除成功", Post(zhangsan, "Report/_Delete?reportId=" + id));
            Assert.Contains("没有找到要操作的报告", Post(zhangsan, "Report/_Delete?reportId=" + id));
        }
    }
}
