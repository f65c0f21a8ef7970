/*
 * Manages schedules and their member rows: creating, updating and deleting schedules, adding and
 * removing members, and listing occurrences over a date range. Each write goes through the
 * repositories and then raises an EventBus event; updates carry a pre-change copy and deletes
 * carry the former member ids. GetSchedules(memberIds, start, end, userId) is the core query. It
 * finds schedules through member rows, returns one-off schedules that overlap the range, and
 * expands repeating ones into separate occurrence DTOs. The per-day helpers for one user, a team,
 * or child users all funnel into it and then reload the matching entities.
 */
using Brivivel.Database.NHibernate;
using Brivivel.Events;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.UserShip;
using Brivivel.Schedule.EventModules;
using Brivivel.Core.Components.Users;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Schedule.Models
{
    public class ScheduleService
    {
        /// <summary>
        /// These public settable properties are used without null checks, so each one must be set
        /// before a method that uses it runs.
        /// </summary>
        public IRepository<ScheduleEntity> scheduleRepository { get; set; }
        public IRepository<ScheduleMember> scheduleMemberRepository { get; set; }
        public OrganizationService organizationService { get; set; }
        public UserShipService userShipService { get; set; }
        public UserService userService { get; set; }
        public SessionManager sessionManager { get; set; }

        public void CreateSchedule(ScheduleEntity schedule, IEnumerable<long> memberIds = null)
        {
            // Validation runs before anything is stored, so an invalid repeat setup throws and
            // leaves no schedule behind.
            validateRepeatProperty(schedule);
            // A person in charge of 0 falls back to the creator.
            if (schedule.UserInCharge == default(long)) schedule.UserInCharge = schedule.UserCreated;
            scheduleRepository.Create(schedule);
            EventBus<ScheduleEntity>.Instance().OnAfter(schedule, new CommonEventArgs(EventOperationType.Instance().Create()));

            // The creator and the person in charge always become members. For example, memberIds
            // {7, 3} with creator 3 and person in charge 3 gives {7, 3}; AddMembers then skips
            // anyone already stored.
            var ids = memberIds == null ? new List<long>() : memberIds.ToList();
            ids.Add(schedule.UserCreated);
            ids.Add(schedule.UserInCharge);
            ids = ids.Distinct().ToList();
            AddMembers(schedule.Id, ids);
        }

        public bool UpdateSchedule(ScheduleEntity schedule, long operatorUserId)
        {
            validateRepeatProperty(schedule);
            // The event's "outdated" copy is read from the database, which still holds the values
            // from before this update (the entity of this session already holds the new ones).
            ScheduleEntity outdatedSchedule;
            using (var statelessSession = sessionManager.SessionFactory.OpenStatelessSession())
            {
                outdatedSchedule = statelessSession.Get<ScheduleEntity>(schedule.Id);
            }
            scheduleRepository.Update(schedule);
            EventBus<ScheduleEntity, ScheduleUpdateEventArgs>.Instance().OnAfter(schedule, new ScheduleUpdateEventArgs(outdatedSchedule,operatorUserId));
            // This method always returns true; a failure can only surface as an exception.
            return true;
        }

        /// <summary>
        /// Sets one property of a stored schedule (by its name) and saves it; the event carries a
        /// copy taken before the change.
        /// </summary>
        public bool UpdateSchedule<T>(long scheduleId, string propertyName, T value, long operatorUserId)
        {
            // GetProperty returns null for an unknown name, which makes the SetValue call throw.
            // The value must also be assignable to that property's type. Unlike the entity
            // overload, no repeat validation runs here.
            var schedule = GetSchedule(scheduleId);
            var outdatedSchedule = schedule.Clone();
            typeof(ScheduleEntity).GetProperty(propertyName).SetValue(schedule, value);
            scheduleRepository.Update(schedule);
            EventBus<ScheduleEntity, ScheduleUpdateEventArgs>.Instance().OnAfter(schedule, new ScheduleUpdateEventArgs(outdatedSchedule, operatorUserId));
            return true;
        }

        private void validateRepeatProperty(ScheduleEntity schedule)
        {
            // One-off schedules skip every check. The ranges are exclusive: the interval must be 1
            // to 30, a weekly day mask 1 to 255, and a repeat count 1 to 30, so an interval of 31
            // throws. ByDate endings are not checked.
            if (!schedule.IsRepeat) return;
            if (schedule.RepeatType == null) throw new BusinessLogicException("必须指定重复类型。");
            if (!schedule.RepeatInterval.HasValue || schedule.RepeatInterval <= 0 || schedule.RepeatInterval >= 31) throw new BusinessLogicException("重复间隔应该在0到31之间。");
            if (schedule.RepeatType == RepeatType.Week && (!schedule.RepeatWeekDay.HasValue || schedule.RepeatWeekDay >255 || schedule.RepeatWeekDay <1))throw new BusinessLogicException("每周重复的参数（周几重复）有误。");
            if (schedule.RepeatEndType == RepeatEndType.ByCount && (!schedule.RepeatCount.HasValue || schedule.RepeatCount <= 0 || schedule.RepeatCount >= 31))throw new BusinessLogicException("重复的次数应该在0到31之间");
        }

        public void DeleteSchedule(long scheduleId)
        {
            // Member rows are removed before the schedule itself. userIds is a lazy Select over
            // this already-loaded list, so it still yields the former members when the event reads
            // it after the deletes.
            var members = scheduleMemberRepository.Fetch(n => n.ScheduleId == scheduleId).ToList();
            var userIds = members.Select(m => m.UserId);
            foreach (var member in members)
                scheduleMemberRepository.Delete(member);

            var schedule = GetSchedule(scheduleId);
            scheduleRepository.Delete(schedule);
            EventBus<ScheduleEntity, ScheduleDeleteEventArgs>.Instance().OnAfter(schedule, new ScheduleDeleteEventArgs(userIds, UserContext.CurrentUser.UserId));
        }

        public void AddMembers(long scheduleId, IEnumerable<long> memberIds)
        {
            // Except yields only ids that are not yet members, with duplicates removed. Each new
            // row raises its own create event tagged with the current user's id.
            var users = scheduleMemberRepository.Fetch(n => n.ScheduleId == scheduleId).Select(n => n.UserId);
            var newUsers = memberIds.Except(users).ToList();
            if (!newUsers.Any()) return;
            foreach (var userId in newUsers.Distinct())
            {
                var member = new ScheduleMember
                    {
                        ScheduleId = scheduleId,
                        UserId = userId,
                    };
                scheduleMemberRepository.Create(member);
                EventBus<ScheduleMember>.Instance().OnAfter(member, new CommonEventArgs(EventOperationType.Instance().Create(), UserContext.CurrentUser.UserId));
            }
        }

        public void RemoveMember(long scheduleId, long memberId)
        {
            var schedule = scheduleRepository.Get(scheduleId);
            // The creator can never be removed. If the person in charge is removed, that role
            // reverts to the creator and is saved before the member row is deleted.
            if (schedule.UserCreated == memberId)
                throw new BusinessLogicException("不能删除创建人");
            if (schedule.UserInCharge == memberId)
            {
                schedule.UserInCharge = schedule.UserCreated;
                scheduleRepository.Update(schedule);
            }
            var member = scheduleMemberRepository.Get(n => n.ScheduleId == scheduleId && n.UserId == memberId);
            scheduleMemberRepository.Delete(member);
            EventBus<ScheduleMember>.Instance().OnAfter(member, new CommonEventArgs(EventOperationType.Instance().Delete(), UserContext.CurrentUser.UserId));
        }

        public ScheduleEntity GetSchedule(long scheduleId)
        {
            return scheduleRepository.Get(scheduleId);
        }

        public IEnumerable<long> GetScheduleMemberIds(long scheduleId)
        {
            return scheduleMemberRepository.Fetch(sm => sm.ScheduleId == scheduleId).Select(sm => sm.UserId);
        }

        public IEnumerable<ScheduleDTO> GetSchedules(IEnumerable<long> memberIds, DateTime startDate, DateTime endDate, long currentUserId)
        {
            var result = new List<ScheduleDTO>();
            
            // The date is rebuilt from its parts, which drops milliseconds and leaves the Kind
            // Unspecified. ToUniversalTime then treats it as local time, so callers pass local
            // times truncated to whole seconds.
            var starDateUtc = new DateTime(startDate.Year, startDate.Month, startDate.Day, startDate.Hour, startDate.Minute, startDate.Second).ToUniversalTime();
            var endDateUtc = new DateTime(endDate.Year, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute, endDate.Second).ToUniversalTime();

            // These are the ids of every schedule in which any of the given users is a member;
            // both queries below filter on them.
            var scheduleIds = scheduleMemberRepository.Fetch(n => memberIds.Contains(n.UserId)).Select(n => n.ScheduleId);
      
            //查找不重复的日程安排：开始日期早于指定结束日期，且结束日期不早于指定开始日期
            //限制条件： 1.scheduleIds 和 2.时间交集
            var schedules = scheduleRepository.Table
                .Where(n => n.IsRepeat == false)
                .Where(n => scheduleIds.Contains(n.Id))
                .Where(n => n.DateTimeStart < endDateUtc && n.DateTimeEnd >= starDateUtc)
                .Fetch(n => n.Members)
                .ToList();
            if (schedules.Any())
            {

                // Members are eager-fetched above, so the privacy check reads an already-loaded
                // collection. A private schedule shows the placeholder title to anyone who is not
                // a member.
                result.AddRange(
                    schedules.Select(n => new ScheduleDTO(n) { title = n.IsPrivate && n.Members.Select(u => u.UserId).Contains(currentUserId) == false ? "私密日程" : n.Name }));
            }

            //查找重复型的日程安排
            var schedules2 = scheduleRepository.Table
                .Where(n => n.IsRepeat == true)
                .Where(n => scheduleIds.Contains(n.Id))
                .Where(n => n.DateTimeStart < endDateUtc)
                .Fetch(n => n.Members);
            foreach (var schedule in schedules2)
            {
                // i is the occurrence index from 0, and each occurrence is offset from the
                // original start, not from the previous occurrence. For Day with interval 2 and a
                // Monday start, i=0,1,2 give Monday, Wednesday and Friday. For Month, a start on
                // Jan 31 gives Feb 28/29 at i=1 and Mar 31 at i=2, with no drift.
                int i = 0;
                while (true)
                {
                    // UtcNow is kept only if RepeatType matches none of the four cases.
                    var newDateTime = DateTime.UtcNow;
                    switch (schedule.RepeatType)
                    {
                        case RepeatType.Day: newDateTime = schedule.DateTimeStart.AddDays(schedule.RepeatInterval.Value * i); break;
                        case RepeatType.Week: newDateTime = schedule.DateTimeStart.AddDays(i * 7 * schedule.RepeatInterval.Value); break;
                        case RepeatType.Month: newDateTime = schedule.DateTimeStart.AddMonths(i * schedule.RepeatInterval.Value); break;
                        case RepeatType.Year: newDateTime = schedule.DateTimeStart.AddYears(i * schedule.RepeatInterval.Value); break;
                    }
                    // With ByDate the loop stops once an occurrence starts after RepeatUntilDate.
                    // If no date is stored, only the range end stops it.
                    if (schedule.RepeatEndType == RepeatEndType.ByDate 
                        && (schedule.RepeatUntilDate.HasValue && schedule.RepeatUntilDate < newDateTime)) break;
                    // With ByCount and RepeatCount 3, only i = 0, 1 and 2 are produced.
                    if (schedule.RepeatEndType == RepeatEndType.ByCount 
                        && schedule.RepeatCount <= i) break;
                    // With a positive interval, each later occurrence starts later still, so the
                    // first one at or past the range end ends the loop.
                    if (newDateTime >= endDateUtc) break;
                    // Occurrences that end before the range are skipped but still counted in i,
                    // so ByCount counts from the first occurrence.
                    if (schedule.RepeatType == RepeatType.Week || (newDateTime<=endDateUtc && newDateTime.Add(schedule.DateTimeEnd - schedule.DateTimeStart)>= starDateUtc))
                    {
                        if (schedule.RepeatType == RepeatType.Week)
                        {
                            // For a weekly repeat, each interval step covers the 7 days after it;
                            // a day overlapping the range is emitted when its bit is set, with
                            // Monday as bit 0, for
                            // example Sunday gives 6, which is 64.
                            for (int j = 0; j < 7; j++)
                            {
                                var dayUtc = newDateTime.AddDays(j);
                                // Each day is checked for overlap with the range on its own. A day
                                // that starts at or after the range end, or ends before the range
                                // start, is skipped.
                                if (dayUtc >= endDateUtc || dayUtc.Add(schedule.DateTimeEnd - schedule.DateTimeStart) < starDateUtc) continue;
                                // The weekday is taken in local time so the bit mask matches the
                                // local day. For example, a mask of 5 (1 + 4) repeats on Monday
                                // and Wednesday.
                                var day = dayUtc.ToLocalTime();
                                int week = (int)day.DayOfWeek == 0 ? 6 : (int)day.DayOfWeek - 1;
                                var currentDay = Convert.ToInt32(Math.Pow(2, week));
                                if ((schedule.RepeatWeekDay & currentDay) == currentDay)
                                    result.Add(new ScheduleDTO(schedule)
                                    {
                                        start = day.ToString("yyyy-MM-dd HH:mm"),
                                        end = day.Add(schedule.DateTimeEnd - schedule.DateTimeStart).ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                                        allDay = (schedule.DateTimeEnd - schedule.DateTimeStart).TotalHours >= 24,
                                        title = schedule.IsPrivate && schedule.Members.Select(u => u.UserId).Contains(currentUserId) == false ? "私密日程" : schedule.Name
                                    });
                            }
                        }
                        else
                        {
                            // For non-weekly repeats, one DTO is added per occurrence with local
                            // start and end strings. An event lasting at least 24 hours is marked
                            // all-day.
                            result.Add(new ScheduleDTO(schedule)
                            {
                                start = newDateTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                                end = newDateTime.Add(schedule.DateTimeEnd - schedule.DateTimeStart).ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                                allDay = (schedule.DateTimeEnd - schedule.DateTimeStart).TotalHours >= 24,
                                title = schedule.IsPrivate && schedule.Members.Select(u => u.UserId).Contains(currentUserId) == false ? "私密日程" : schedule.Name
                            });
                        }
                    }
                        // i advances for every occurrence, including those skipped as outside the
                        // range, so ByCount always counts from the schedule's first occurrence.
                        i++;
                }
            }

            return result;
        }


        public IEnumerable<ScheduleEntity> GetUserSchedules(long userId, DateTime date)
        {
            var userIds = new List<long>();
            userIds.Add(userId);
            return GetSchedules(userIds, date);
        }

        public IEnumerable<ScheduleEntity> GetSubordinateSchedules(long userId, DateTime date)
        {
            // If the user is in charge of no organization, the result is null rather than an empty
            // list. When there are several, only the first one returned is used.
            Organization org = null;
            var orgs = organizationService.GetOrganizationByUserInCharge(userId);
            if (orgs != null && orgs.Any())
            {
                org = orgs.First();
            }
            else
                return null;
            var userIds = userService.GetTeamMemberIds(org.Id, null, true);
            return GetSchedules(userIds, date);
        }

        public IEnumerable<ScheduleEntity> GetJuniorSchedules(long userId, DateTime date)
        {
            var userShips = userShipService.GetChildren(userId);
            // If there are no child users, the result is null rather than an empty list.
            if (userShips == null || !userShips.Any()) return null;
            return GetSchedules(userShips.Select(j => j.UserId).ToList(), date);
        }

        private IEnumerable<ScheduleEntity> GetSchedules(IEnumerable<long> userIds, DateTime date)
        {
            if (userIds == null || !userIds.Any()) return new List<ScheduleEntity>();
            // The added millisecond is dropped again when the range overload rebuilds the date, so
            // the window runs from midnight to the next midnight.
            var start = (date.Date).AddMilliseconds(1);
            var end = (date.Date).AddDays(1);
            // A currentUserId of 0 affects only titles, which are thrown away here. A repeating
            // schedule can yield its id several times, and Contains below collapses those repeats.
            var scheduleIds = GetSchedules(userIds, start, end, 0).Select(n => n.id).ToList();
            if (!scheduleIds.Any()) return new List<ScheduleEntity>();
            // The stored entities are returned, not occurrences, so a repeating schedule appears
            // once with its original dates.
            return scheduleRepository.Table.Where(n => scheduleIds.Contains(n.Id)).ToList();
        }
    }
}
