/*
 * Adds schedule permission checks to Authorizer. Editing and deleting both come down to whether
 * the current user's ID appears in the schedule's member list. Viewing is allowed for any
 * non-private schedule and otherwise also requires membership.
 */
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;
using Brivivel.Schedule.Extensions;
using Brivivel.Schedule.Models;
using System;
using System.Linq;

namespace Brivivel.Schedule.Extensions
{
    public static class AuthorizerExtensions
    {
        /// <summary>
        /// 编辑日程。
        /// 只有日程成员有权编辑日程。
        /// </summary>
        public static bool Schedule_Edit(this Authorizer authorizer, long scheduleId)
        {
            return Schedule_IsMember(scheduleId);
        }

        /// <summary>
        /// 删除日程。
        /// 只有日程成员有权删除日程。
        /// </summary>
        public static bool Schedule_Delete(this Authorizer authorizer, long scheduleId)
        {
            return Schedule_IsMember(scheduleId);
        }

        /// <summary>
        /// 判断当前用户是否为日程成员。
        /// </summary>
        private static bool Schedule_IsMember(long scheduleId)
        {
            // Membership is fetched from ScheduleService on every check and compared with the
            // signed-in user from UserContext.
            var memberIds = DIContainer.Resolve<ScheduleService>().GetScheduleMemberIds(scheduleId);
            if (memberIds.Contains(UserContext.CurrentUser.UserId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否可查看日程。
        /// 只有当日程为私密日程且当前用户不是成员时，才为假。
        /// </summary>
        public static bool Schedule_View(this Authorizer authorizer, ScheduleEntity schedule)
        {
            // This short-circuits, so the member lookup is skipped for a public schedule:
            // IsPrivate false returns true at once, while IsPrivate true with a non-member returns
            // false.
            return !schedule.IsPrivate || Schedule_IsMember(schedule.Id);
        }
    }
}
