/*
 * Manages tasks and their membership records: creating, editing, deleting and moving tasks between
 * statuses, plus queries and statistics over the tasks a user takes part in. Each task row in
 * taskRepository has TaskMember rows in taskMemberRepository, one per user, whose RoleInTask flags
 * combine creator, manager, partner and viewer roles. Most writes end in Update, which stamps the
 * operator and time before saving, and member changes go through UpdateMember, so they also touch
 * the parent task. Changes are announced on EventBus after they are saved, often with the old
 * value in the event args. Paged queries all pass through FiltrateTasks and GetPagingTasks, which
 * treat Overdue as a Started task whose finish date has passed.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.UserShip;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.NHibernate;
using Brivivel.Database.Paging;
using Brivivel.Events;
using Brivivel.Task.EventModules;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web.Helpers;

namespace Brivivel.Task.Services
{
    /// <summary>
    /// Implements IDeleteDataService so that data owned by a tenant or user can be cleared or
    /// reassigned through one common interface.
    /// </summary>
    public class TaskService : IDeleteDataService
    {
        /// <summary>
        /// Task rows. Queries compose over its Table, so joins and filters are built as one query
        /// rather than loaded into memory first.
        /// </summary>
        public IRepository<TaskEntity> taskRepository { get; set; }

        /// <summary>
        /// Membership rows linking a task and a user. AddMember extends an existing row's flags
        /// instead of inserting a second one, so writes made through this service keep one row per
        /// task and user pair.
        /// </summary>
        public IRepository<TaskMember> taskMemberRepository { get; set; }

        /// <summary>
        /// Resolves user ids to User objects and lists team members for organization and tenant
        /// statistics.
        /// </summary>
        public UserService userService { get; set; }

        /// <summary>
        /// Supplies a user's child users for the junior and team queries.
        /// </summary>
        public UserShipService userShipService { get; set; }

        public TenantTypeService tenantTypeService { get; set; }

        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// Used only by GetSubordinateTasks to find the organization a user is in charge of.
        /// </summary>
        public OrganizationService organizationService { get; set; }

        /// <summary>
        /// New tasks always start as Started with matching created and modified stamps. The creator
        /// is added pre-receipted with the Creater role, then the person in charge as Manager. If
        /// both are the same user, the second AddMember finds the existing row and ORs in Manager,
        /// so one row ends up holding both flags.
        /// </summary>
        public void Create(TaskEntity task)
        {
            task.UserModified = task.UserCreated;
            task.DateCreated = DateTime.UtcNow;
            task.DateModified = DateTime.UtcNow;
            task.Status = TaskStatus.Started;
            this.taskRepository.Create(task);
            // The create event fires before any member rows exist, so handlers see the task
            // without members.
            EventBus<TaskEntity>.Instance().OnAfter(task, new CommonEventArgs(EventOperationType.Instance().Create()));
            this.AddMember(task.UserCreated, RoleInTask.Creater, task.Id, task.UserCreated, true);
            this.AddMember(task.UserIncharge, RoleInTask.Manager, task.Id, task.UserCreated);
        }

        /// <summary>
        /// Deletes every task owned by the given tenant. It fetches one page of int.MaxValue rows
        /// with no status or keyword filter, which returns all of them, then deletes each task with
        /// its members.
        /// </summary>
        public void Delete(long ownerId, string tenantTypeId)
        {
            var tasks = this.GetTenantTasks(ownerId, tenantTypeId, null, null, int.MaxValue, 1);
            if (tasks != null && tasks.Any())
            {
                foreach (var task in tasks)
                {
                    this.Delete(task);
                }
            }
        }

        /// <summary>
        /// Member rows are removed before the task itself, and the delete event fires last with the
        /// task object still populated.
        /// </summary>
        public void Delete(TaskEntity task)
        {
            var members = this.GetMemberRecords(task.Id);
            var memberIds = members.Select(m => m.UserId).ToList();
            if (members != null && members.Any())
            {
                foreach (var member in members)
                {
                    this.taskMemberRepository.Delete(member);
                }
            }

            this.taskRepository.Delete(task);
            EventBus<TaskEntity>.Instance().OnAfter(task, new CommonEventArgs(EventOperationType.Instance().Delete()));
        }

        public void UpdateName(string name, TaskEntity task, long operatorId)
        {
            task.Name = name;
            this.Update(task, operatorId);
        }

        /// <summary>
        /// Captures the old description before overwriting so the event can report both old and new
        /// values after the save.
        /// </summary>
        public void UpdateDescription(string description, TaskEntity task, long operatorId)
        {
            var oldDescription = task.Description;
            task.Description = description;
            this.Update(task, operatorId);
            EventBus<TaskEntity, TaskUpdateDescriptionEventArgs>.Instance()
                                                                .OnAfter(task, new TaskUpdateDescriptionEventArgs(oldDescription));
        }

        public void UpdateDateToStart(DateTime dateToStart, TaskEntity task, long operatorId)
        {
            var oldDateToStart = task.DateToStart;
            // Stored in UTC. A Local or Unspecified input is shifted by the local offset, while a
            // Utc input is kept as is.
            task.DateToStart = dateToStart.ToUniversalTime();
            this.Update(task, operatorId);
            EventBus<TaskEntity, TaskUpdateDateToStartEventArgs>.Instance()
                                                                .OnAfter(task, new TaskUpdateDateToStartEventArgs(oldDateToStart));
        }

        public void UpdateDateToFinish(DateTime dateToFinish, TaskEntity task, long operatorId)
        {
            var oldDateToFinish = task.DateToFinish;
            task.DateToFinish = dateToFinish.ToUniversalTime();
            this.Update(task, operatorId);
            EventBus<TaskEntity, TaskUpdateDateToFinishEventArgs>.Instance()
                                                                .OnAfter(task, new TaskUpdateDateToFinishEventArgs(oldDateToFinish));
        }

        public void UpdatePrivateStatus(bool isPrivate, TaskEntity task, long operatorId)
        {
            task.IsPrivate = isPrivate;
            this.Update(task, operatorId);
        }

        public void UpdateWorkingHours(float hours, TaskEntity task, long operatorId)
        {
            task.WorkingHours = hours;
            this.Update(task, operatorId);
        }

        /// <summary>
        /// Stores attachment ids as a JSON array in task.Attachments. Existing ids are merged with
        /// the new ones through Union, which drops duplicates: existing [3, 5] plus new [5, 8]
        /// gives [3, 5, 8]. When the task has no attachments yet, the new ids are encoded exactly
        /// as given.
        /// </summary>
        public void UploadAttachments(IEnumerable<long> attachmentIds, TaskEntity task, long operatorId)
        {
            var attachments = task.GetAttachmentList();
            if (attachments != null && attachments.Any())
            {
                attachmentIds = attachments.Select(n => n.Id).Union(attachmentIds);
            }
            task.Attachments = Json.Encode(attachmentIds);
            this.Update(task, operatorId);
        }

        /// <summary>
        /// Saves only when the id is actually attached, so removing an unknown id leaves the task
        /// and its modified stamp untouched. For example, attachments [3, 5, 8] with id 5 become
        /// [3, 8].
        /// </summary>
        public void RemoveAttachment(long attachmentId, TaskEntity task, long operatorId)
        {
            var attachments = task.GetAttachmentList();
            if (attachments != null && attachments.Any())
            {
                var attachmentIds = attachments.Select(a => a.Id);
                if (attachmentIds.Contains(attachmentId))
                {
                    var newAttachmentIds = attachmentIds.ToList();
                    newAttachmentIds.Remove(attachmentId);
                    task.Attachments = Json.Encode(newAttachmentIds);
                    this.Update(task, operatorId);
                }
            }
        }

        /// <summary>
        /// Restarts a task that is Finished or Pending. Any other status returns without saving or
        /// raising events. Restarting sets the start date to now and clears the finish date, so the
        /// task cannot be overdue until a new deadline is set.
        /// </summary>
        public void Start(TaskEntity task, long operatorId)
        {
            if (task.Status != TaskStatus.Finished &&
                task.Status != TaskStatus.Pending)
            {
                return;
            }

            var outdateStatus = task.Status;
            task.Status = TaskStatus.Started;
            task.DateToStart = DateTime.UtcNow;
            task.DateToFinish = null;
            this.Update(task, operatorId);
            // Two events are published: a general StartTask operation, and a status-change event
            // carrying the previous status (Finished or Pending).
            EventBus<TaskEntity>.Instance().OnAfter(task, new CommonEventArgs(EventOperationType.Instance().StartTask()));
            EventBus<TaskEntity, TaskUpdateStatusEventArgs>.Instance().OnAfter(task, new TaskUpdateStatusEventArgs(outdateStatus));
        }

        /// <summary>
        /// Allowed only from Started. It moves the task to Pending and leaves the dates alone, so a
        /// later Finish or Start decides the final dates.
        /// </summary>
        public void Submit(TaskEntity task, long operatorId)
        {
            if (task.Status != TaskStatus.Started)
            {
                return;
            }

            task.Status = TaskStatus.Pending;
            this.Update(task, operatorId);
            EventBus<TaskEntity>.Instance().OnAfter(task, new CommonEventArgs(EventOperationType.Instance().SubmitTask()));
        }

        /// <summary>
        /// Completes a Started or Pending task and returns silently for any other status.
        /// DateToFinish is set to the completion time as well as DateFinished, so a finished task
        /// never looks overdue by its deadline.
        /// </summary>
        public void Finish(TaskEntity task, long operatorId)
        {
            if (task.Status != TaskStatus.Started &&
                task.Status != TaskStatus.Pending)
            {
                return;
            }

            var outdateStatus = task.Status;
            task.Status = TaskStatus.Finished;
            task.DateFinished = DateTime.UtcNow;
            task.DateToFinish = DateTime.UtcNow;
            this.Update(task, operatorId);

            EventBus<TaskEntity>.Instance().OnAfter(task, new CommonEventArgs(EventOperationType.Instance().FinishTask()));
            EventBus<TaskEntity, TaskUpdateStatusEventArgs>.Instance().OnAfter(task, new TaskUpdateStatusEventArgs(outdateStatus));
        }

        /// <summary>
        /// Bulk version for every task of one owner and tenant type. It applies the same status
        /// rule and date stamps per task but publishes no events. Each task is saved separately
        /// through Update.
        /// </summary>
        public void Finish(long ownerId, string tenantTypeId, long operatorId)
        {
            var tasks = this.taskRepository.Table.Where(t => t.OwnerId == ownerId && t.TenantTypeId == tenantTypeId);
            if (tasks != null)
            {
                foreach (var task in tasks)
                {
                    if (task.Status != TaskStatus.Started &&
                        task.Status != TaskStatus.Pending)
                    {
                        continue;
                    }

                    task.Status = TaskStatus.Finished;
                    task.DateFinished = DateTime.UtcNow;
                    task.DateToFinish = DateTime.UtcNow;
                    this.Update(task, operatorId);
                }
            }
        }

        /// <summary>
        /// Common save path for task edits. Every change records who made it and when in UTC, and
        /// member updates reach it too, through UpdateMember.
        /// </summary>
        public void Update(TaskEntity task, long operatorId)
        {
            task.UserModified = operatorId;
            task.DateModified = DateTime.UtcNow;
            this.taskRepository.Update(task);
        }

        /// <summary>
        /// Duplicate ids are removed before adding. Users who are already partners are skipped
        /// inside AddMember, and existing members with other roles gain the Partner flag.
        /// </summary>
        public void AddPartners(IEnumerable<long> partnerIds, long taskId, long operatorId)
        {
            if (partnerIds != null && partnerIds.Any())
            {
                foreach (var partnerId in partnerIds.Distinct())
                {
                    this.AddMember(partnerId, RoleInTask.Partner, taskId, operatorId);
                }
            }
        }

        /// <summary>
        /// Same pattern as AddPartners but grants the Viewer flag. A null or empty list does
        /// nothing.
        /// </summary>
        public void AddOnlookers(IEnumerable<long> viewerIds, long taskId, long operatorId)
        {
            if (viewerIds != null && viewerIds.Any())
            {
                foreach (var viewerId in viewerIds.Distinct())
                {
                    this.AddMember(viewerId, RoleInTask.Viewer, taskId, operatorId);
                }
            }
        }

        /// <summary>
        /// XOR clears the Partner bit when the record holds it. RemoveMember then deletes the row
        /// if no role remains, or saves the reduced flags. For example, Partner|Viewer becomes
        /// Viewer and is updated, while Partner alone becomes None and is deleted.
        /// </summary>
        public void RemovePartner(long partnerId, long taskId, long operatorId)
        {
            var member = this.GetMemberRecord(taskId, partnerId);
            member.RoleInTask = member.RoleInTask ^ RoleInTask.Partner;
            this.RemoveMember(member, operatorId);
        }

        /// <summary>
        /// Mirrors RemovePartner for the Viewer flag. A member who also holds another role keeps
        /// their row.
        /// </summary>
        public void RemoveOnlooker(long viewerId, long taskId, long operatorId)
        {
            var member = this.GetMemberRecord(taskId, viewerId);
            member.RoleInTask = member.RoleInTask ^ RoleInTask.Viewer;
            this.RemoveMember(member, operatorId);
        }

        /// <summary>
        /// Hands the manager role from userIncharged (the current holder) to userIncharge (the new
        /// one). It returns early when they are the same user or the task does not exist. The old
        /// holder's Manager flag is cleared first, the task is saved, then the event carries the
        /// old manager's id, and the new manager is added last.
        /// </summary>
        public void UpdateUserIncharge(long taskId, long userIncharged, long userIncharge, long operatorId)
        {
            if (userIncharge == userIncharged)
            {
                return;
            }
            var task = this.Get(taskId);
            if (task == null)
            {
                return;
            }
            var member = this.GetMemberRecord(taskId, userIncharged);
            member.RoleInTask = member.RoleInTask ^ RoleInTask.Manager;
            this.RemoveMember(member, operatorId);
            task.UserIncharge = userIncharge;
            this.Update(task, operatorId);
            EventBus<TaskEntity, TaskUpdateManagerEventArgs>.Instance()
                .OnAfter(task, new TaskUpdateManagerEventArgs(userIncharged));
            this.AddMember(userIncharge, RoleInTask.Manager, taskId, operatorId);
        }

        /// <summary>
        /// Sets the hours a single member has logged on a task. This is separate from the
        /// task-level WorkingHours overload above. Saving through UpdateMember also bumps the
        /// task's modified stamp.
        /// </summary>
        public void UpdateWorkingHours(long taskId, long partnerId, float workingHours, long operatorId)
        {
            var member = this.GetMemberRecord(taskId, partnerId);
            member.WorkingHours = workingHours;
            this.UpdateMember(member, operatorId);
        }

        /// <summary>
        /// Marks a member as having acknowledged the task. A user with no membership row is
        /// ignored.
        /// </summary>
        public void Receipt(long userId, long taskId, long operatorId)
        {
            var member = this.GetMemberRecord(taskId, userId);
            if (member == null)
            {
                return;
            }
            member.Receipted = true;
            this.UpdateMember(member, operatorId);
        }

        /// <summary>
        /// The creator and the current person in charge cannot leave. For everyone else the whole
        /// membership row is deleted, whatever roles it held, and the QuitTask event fires even if
        /// no row was found.
        /// </summary>
        public void Quit(long userId, TaskEntity task)
        {
            if (userId == task.UserCreated ||
                userId == task.UserIncharge)
            {
                return;
            }
            var member = this.taskMemberRepository.Get(m => m.UserId == userId && m.TaskId == task.Id);
            if (member != null)
            {
                this.taskMemberRepository.Delete(member);
            }

            EventBus<TaskMember>.Instance().OnAfter(member, new CommonEventArgs(EventOperationType.Instance().QuitTask()));
        }

        /// <summary>
        /// Grants a role to a user on a task. If a row exists and already has the flag, it returns
        /// without change. If a row exists without the flag, the role is ORed in and saved, so
        /// Viewer plus Partner becomes Viewer|Partner. Otherwise a new row is created, and only
        /// this branch publishes a Create event. The receipted value applies only to new rows.
        /// </summary>
        private void AddMember(long memberId, RoleInTask role, long taskId, long operatorId, bool receipted = false)
        {
            var member = this.GetMemberRecord(taskId, memberId);
            if (member != null)
            {
                if (member.RoleInTask.HasFlag(role))
                {
                    return;
                }
                member.RoleInTask = member.RoleInTask | role;
                this.UpdateMember(member, operatorId);
            }
            else
            {
                member = new TaskMember()
                {
                    TaskId = taskId,
                    UserId = memberId,
                    RoleInTask = role,
                    Receipted = receipted
                };
                this.taskMemberRepository.Create(member);
                EventBus<TaskMember>.Instance().OnAfter(member, new CommonEventArgs(EventOperationType.Instance().Create(), operatorId));
            }
        }

        /// <summary>
        /// Callers clear a flag first. A row with no roles left is deleted and announced with a
        /// Delete event, while a row that keeps other roles is just saved.
        /// </summary>
        private void RemoveMember(TaskMember member, long operatorId)
        {
            if (member.RoleInTask == RoleInTask.None)
            {
                this.taskMemberRepository.Delete(member);

                EventBus<TaskMember>.Instance().OnAfter(member, new CommonEventArgs(EventOperationType.Instance().Delete(), operatorId));
            }
            else
            {
                this.UpdateMember(member, operatorId);
            }
        }

        /// <summary>
        /// Saves the member row, then reloads the parent task and runs Update on it. Membership
        /// changes therefore update the task's UserModified and DateModified.
        /// </summary>
        private void UpdateMember(TaskMember member, long operatorId)
        {
            var originalMember = this.GetMemberRecord(member.TaskId, member.UserId);
            this.taskMemberRepository.Update(member);
            var task = this.Get(member.TaskId);
            this.Update(task, operatorId);
        }

        /// <summary>
        /// Returns false for non-members instead of throwing, so it can be called for any user.
        /// </summary>
        public bool HasReceipted(long userId, long taskId)
        {
            var member = this.GetMemberRecord(taskId, userId);
            if (member == null)
            {
                return false;
            }
            else
            {
                return member.Receipted;
            }
        }

        public bool IsMember(long userId, long taskId)
        {
            return this.GetMemberRecord(taskId, userId) != null;
        }

        /// <summary>
        /// Returns a deferred query of user ids. Each enumeration runs it again against the
        /// repository.
        /// </summary>
        public IEnumerable<long> GetMemberIds(long taskId)
        {
            return this.taskMemberRepository.Table.Where(tm => tm.TaskId == taskId)
                                              .Select(tm => tm.UserId);
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the task has no members. GetPartners and
        /// GetOnlookers follow the same convention.
        /// </summary>
        public IEnumerable<User> GetMembers(long taskId)
        {
            var members = this.GetMemberRecords(taskId);
            if (members != null && members.Any())
            {
                return userService.GetUsers(members.Select(p => p.UserId));
            }
            return null;
        }

        public IEnumerable<User> GetPartners(long taskId)
        {
            var partners = this.GetPartnerRecords(taskId);
            if (partners != null && partners.Any())
            {
                return userService.GetUsers(partners.Select(p => p.UserId));
            }
            return null;
        }

        public IEnumerable<User> GetOnlookers(long taskId)
        {
            var onlookers = this.GetOnlookerRecords(taskId);
            if (onlookers != null && onlookers.Any())
            {
                return userService.GetUsers(onlookers.Select(p => p.UserId));
            }
            return null;
        }

        public TaskMember GetMemberRecord(long taskId, long memberId)
        {
            return this.taskMemberRepository.Get(n => n.TaskId == taskId &&
                                                      n.UserId == memberId);
        }

        /// <summary>
        /// Finds the membership row of the user currently in charge, using task.UserIncharge rather
        /// than checking the Manager flag.
        /// </summary>
        public TaskMember GetManagerRecord(TaskEntity task)
        {
            long managerId = task.UserIncharge;
            return this.taskMemberRepository.Get(tm => tm.TaskId == task.Id &&
                                                       tm.UserId == managerId);
        }

        public IEnumerable<TaskMember> GetMemberRecords(long taskId)
        {
            return this.taskMemberRepository.Table.Where(tm => tm.TaskId == taskId);
        }

        public IEnumerable<TaskMember> GetPartnerRecords(long taskId)
        {
            // Bitwise tests match any row whose flags include Partner, for example Partner|Viewer,
            // rather than rows whose role is exactly Partner.
            return this.taskMemberRepository.Table.Where(tm => tm.TaskId == taskId && (tm.RoleInTask & RoleInTask.Partner) == RoleInTask.Partner);
        }

        public IEnumerable<TaskMember> GetOnlookerRecords(long taskId)
        {
            return this.taskMemberRepository.Table.Where(tm => tm.TaskId == taskId && (tm.RoleInTask & RoleInTask.Viewer) == RoleInTask.Viewer);
        }

        public TaskEntity Get(long taskId)
        {
            return this.taskRepository.Get(taskId);
        }

        /// <summary>
        /// Tasks in which the user is creator, manager or partner. Rows where the user is only a
        /// viewer are excluded here and served by GetOnlookingTasks. Results are ordered by status,
        /// then by latest deadline first, before filtering and paging.
        /// </summary>
        public PagingDataSet<TaskEntity> GetUserTasks(long userId, TaskStatus? status, string keyword, int pageSize, int pageIndex)
        {
            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && ((tm.RoleInTask & RoleInTask.Creater) == RoleInTask.Creater ||
                                                     (tm.RoleInTask & RoleInTask.Manager) == RoleInTask.Manager ||
                                                     (tm.RoleInTask & RoleInTask.Partner) == RoleInTask.Partner)
                        orderby t.Status, t.DateToFinish descending
                        select t;

            return GetPagingTasks(query, status, keyword, pageSize, pageIndex);
        }

        /// <summary>
        /// Tasks in one tenant in which the user holds any membership row, including viewer-only
        /// rows, unlike the overload above.
        /// </summary>
        public PagingDataSet<TaskEntity> GetUserTasks(long userId, long tenantId, string tenantTypeId, TaskStatus? status, string keyword, int pageSize, int pageIndex)
        {
            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && t.OwnerId == tenantId && t.TenantTypeId == tenantTypeId
                        orderby t.Status, t.DateToFinish descending
                        select t;

            return GetPagingTasks(query, status, keyword, pageSize, pageIndex);

        }

        /// <summary>
        /// Tasks whose planned span overlaps the calendar day of date for this user. The day runs
        /// from date.Date to the next midnight, both converted to UTC. For example, 15:30 on some
        /// day gives that day's midnight through the following midnight. A task qualifies if it
        /// starts by the day's end and has no deadline or ends on or after the day's start. Started
        /// tasks already past their deadline are excluded, because GetOverdueTasks reports those.
        /// </summary>
        public IEnumerable<TaskEntity> GetUserTasks(long userId, DateTime date)
        {
            var beginningOfDay = date.Date.ToUniversalTime();
            var endOfDay = date.Date.AddDays(1).ToUniversalTime();

            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && t.DateToStart <= endOfDay &&
                              (t.DateToFinish == null || t.DateToFinish.Value >= beginningOfDay) &&
                              !(t.Status == TaskStatus.Started && t.DateToFinish != null && t.DateToFinish.Value < DateTime.UtcNow)
                        orderby t.Status, t.DateToStart
                        select t;
            return query;
        }

        /// <summary>
        /// Started tasks whose deadline is before the current UTC time, newest deadline first.
        /// Pending and Finished tasks never count as overdue.
        /// </summary>
        public IEnumerable<TaskEntity> GetOverdueTasks(long userId)
        {
            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && t.Status == TaskStatus.Started &&
                              t.DateToFinish != null && t.DateToFinish.Value < DateTime.UtcNow
                        orderby t.DateToFinish descending
                        select t;
            return query;
        }

        /// <summary>
        /// Tasks where the user's membership includes the Viewer flag, filtered and paged like the
        /// other lists.
        /// </summary>
        public PagingDataSet<TaskEntity> GetOnlookingTasks(long userId, TaskStatus? status, string keyword, int pageSize, int pageIndex)
        {
            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && (tm.RoleInTask & RoleInTask.Viewer) == RoleInTask.Viewer
                        orderby t.Status, t.DateToFinish descending
                        select t;

            return GetPagingTasks(query, status, keyword, pageSize, pageIndex);
        }

        /// <summary>
        /// Maps each team member of the organization to their tasks for the given day. Distinct
        /// guards Dictionary.Add, which throws on a duplicate key. Each value is a deferred query
        /// that runs when enumerated.
        /// </summary>
        public Dictionary<User, IEnumerable<TaskEntity>> GetOrgMemberTasks(long organizationId, DateTime date)
        {
            var users = this.userService.GetTeamMembers(organizationId);
            var tasks = new Dictionary<User, IEnumerable<TaskEntity>>();

            if (users != null && users.Any())
            {
                foreach (var user in users.Distinct())
                {
                    var userTasks = this.GetUserTasks(user.UserId, date);
                    tasks.Add(user, userTasks);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Uses only the first organization the user is in charge of. It returns null when the user
        /// is in charge of none, but an empty dictionary when that organization has no members.
        /// Each member's full, unpaged task list comes from GetUserTasks with int.MaxValue rows on
        /// page 1.
        /// </summary>
        public Dictionary<User, IEnumerable<TaskEntity>> GetSubordinateTasks(long userId, TaskStatus? status, string keyword)
        {
            Organization organization = null;
            var organizations = this.organizationService.GetOrganizationByUserInCharge(userId);
            if (organizations != null && organizations.Any())
            {
                organization = organizations.First();
            }

            if (organization == null)
            {
                return null;
            }

            var users = this.userService.GetTeamMembers(organization.Id);
            var tasks = new Dictionary<User, IEnumerable<TaskEntity>>();

            if (users != null && users.Any())
            {
                foreach (var user in users.Distinct())
                {
                    var userTasks = this.GetUserTasks(user.UserId, status, keyword, int.MaxValue, 1);
                    tasks.Add(user, userTasks);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Collects full task lists for each child user. An empty dictionary means the user has no
        /// children.
        /// </summary>
        public Dictionary<User, IEnumerable<TaskEntity>> GetJuniorTasks(long userId, TaskStatus? status, string keyword)
        {
            var tasks = new Dictionary<User, IEnumerable<TaskEntity>>();
            var childUsers = this.userShipService.GetChildren(userId);
            if (childUsers != null && childUsers.Any())
            {
                foreach (var childUser in childUsers)
                {
                    var userTasks = this.GetUserTasks(childUser.UserId, status, keyword, int.MaxValue, 1);
                    tasks.Add(childUser, userTasks);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Day-based variant. Each child user maps to the tasks overlapping that calendar day, as
        /// defined by GetUserTasks(userId, date).
        /// </summary>
        public Dictionary<User, IEnumerable<TaskEntity>> GetJuniorTasks(long userId, DateTime date)
        {
            var tasks = new Dictionary<User, IEnumerable<TaskEntity>>();
            var childUsers = this.userShipService.GetChildren(userId);
            if (childUsers != null && childUsers.Any())
            {
                foreach (var childUser in childUsers)
                {
                    var userTasks = this.GetUserTasks(childUser.UserId, date);
                    tasks.Add(childUser, userTasks);
                }
            }

            return tasks;
        }

        /// <summary>
        /// Tenant tasks are not joined to members, so every task owned by the tenant is included,
        /// ordered by latest deadline first.
        /// </summary>
        public PagingDataSet<TaskEntity> GetTenantTasks(long tenantId, string tenantTypeId, TaskStatus? status, string keyword, int pageSize, int pageIndex)
        {
            var query = from t in this.taskRepository.Table
                        where t.OwnerId == tenantId && t.TenantTypeId == tenantTypeId
                        orderby t.DateToFinish descending
                        select t;

            return GetPagingTasks(query, status, keyword, pageSize, pageIndex);
        }

        /// <summary>
        /// Filters first so TotalRecords counts every match, not just the page. Page index is
        /// 1-based: pageSize 20 and pageIndex 3 skip 40 rows and take 20, and pageIndex 1 skips
        /// nothing.
        /// </summary>
        private PagingDataSet<TaskEntity> GetPagingTasks(IQueryable<TaskEntity> query, TaskStatus? status, string keyword, int pageSize, int pageIndex)
        {
            query = FiltrateTasks(query, status, keyword);

            var dateSet = new PagingDataSet<TaskEntity>(query.Skip(pageSize * (pageIndex - 1))
                                                               .Take(pageSize))
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
                TotalRecords = query.LongCount()
            };
            return dateSet;
        }

        /// <summary>
        /// A null status or empty keyword leaves the query unfiltered on that criterion. Started
        /// and Overdue are derived views over stored Started tasks, split by whether DateToFinish
        /// has passed the current UTC time. A task due yesterday is therefore listed under Overdue,
        /// not Started, while a Started task with no deadline always stays under Started.
        /// </summary>
        private IQueryable<TaskEntity> FiltrateTasks(IQueryable<TaskEntity> query, TaskStatus? status, string keyword)
        {
            if (status != null)
            {
                switch (status)
                {
                    case TaskStatus.Started:
                        query = query.Where(t => t.Status == TaskStatus.Started).Where(t => t.DateToFinish == null || t.DateToFinish.Value >= DateTime.UtcNow);
                        break;
                    case TaskStatus.Overdue:
                        query = query.Where(t => t.Status == TaskStatus.Started).Where(t => t.DateToFinish != null && t.DateToFinish.Value < DateTime.UtcNow);
                        break;
                    default:
                        // Any other status, such as Pending or Finished, is matched directly on
                        // the stored value.
                        query = query.Where(t => t.Status == status);
                        break;
                }
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                // Keyword is a substring match on the task name only. How case is treated depends
                // on the database behind the query provider.
                query = query.Where(t => t.Name.Contains(keyword));
            }

            return query;
        }

        /// <summary>
        /// Counts the user's tasks overlapping the given day, using the same UTC day bounds as
        /// GetUserTasks(userId, date). It excludes Finished tasks but keeps Started tasks that are
        /// already overdue.
        /// </summary>
        public int GetTasksCount(long userId, DateTime date)
        {
            var beginningOfDay = date.Date.ToUniversalTime();
            var endOfDay = date.Date.AddDays(1).ToUniversalTime();

            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && t.Status != TaskStatus.Finished &&
                              t.DateToStart <= endOfDay && (t.DateToFinish == null ||
                              t.DateToFinish.Value >= beginningOfDay)
                        select t;

            return query.Count();
        }

        /// <summary>
        /// Same conditions as GetOverdueTasks, counted in the database instead of listed.
        /// </summary>
        public int GetOverdueTasksCount(long userId)
        {
            var query = from t in this.taskRepository.Table
                        join tm in this.taskMemberRepository.Table on t.Id equals tm.TaskId
                        where tm.UserId == userId && t.Status == TaskStatus.Started &&
                              t.DateToFinish != null && t.DateToFinish.Value < DateTime.UtcNow
                        select t;
            return query.Count();
        }

        /// <summary>
        /// Builds a dynamic object with TotalCount and FinishCount for the day's tasks.
        /// OverdueCount covers all of the user's overdue tasks, not just that day. Because the day
        /// list leaves out overdue Started tasks, those are counted only in OverdueCount.
        /// </summary>
        public dynamic GetUserDailyTaskStatistics(long userId, DateTime date)
        {
            var tasks = GetUserTasks(userId, date);
            dynamic statistics = new ExpandoObject();
            statistics.TotalCount = tasks.Count();
            statistics.FinishCount = tasks.Where(t => t.Status == TaskStatus.Finished).Count();
            statistics.OverdueCount = GetOverdueTasksCount(userId);
            return statistics;
        }

        /// <summary>
        /// Same statistics over all tasks in which the user is creator, manager or partner, fetched
        /// as one unpaged set.
        /// </summary>
        public dynamic GetUserTaskStatistics(long userId)
        {
            var tasks = GetUserTasks(userId, null, null, int.MaxValue, 1);
            dynamic statistics = new ExpandoObject();
            statistics.TotalCount = tasks.Count();
            statistics.FinishCount = tasks.Where(t => t.Status == TaskStatus.Finished).Count();
            statistics.OverdueCount = GetOverdueTasksCount(userId);
            return statistics;
        }

        /// <summary>
        /// For each team member of tenantId, computes weekly statistics between the dates from
        /// GetClosestMonday and GetClosestSunday for date, converted to UTC. tenantTypeId is not
        /// used in the computation.
        /// </summary>
        public Dictionary<User, dynamic> GetTenantTaskWeekStatistics(long tenantId, string tenantTypeId, DateTime date)
        {
            var statistics = new Dictionary<User, dynamic>();
            var users = this.userService.GetTeamMembers(tenantId);
            if (users != null && users.Any())
            {
                foreach (var user in users)
                {
                    var dynamic = GetUserWeeklyTaskStatistics(user.UserId, date.GetClosestMonday().ToUniversalTime(), date.GetClosestSunday().ToUniversalTime());
                    statistics.Add(user, dynamic);
                }
            }

            return statistics;
        }

        /// <summary>
        /// Same weekly statistics, keyed by the user's child users instead of team members.
        /// </summary>
        public Dictionary<User, dynamic> GetTeamTaskWeekStatistics(long userId, DateTime date)
        {
            var statistics = new Dictionary<User, dynamic>();
            var users = this.userShipService.GetChildren(userId);
            if (users != null && users.Any())
            {
                foreach (var user in users)
                {
                    var dynamic = GetUserWeeklyTaskStatistics(user.UserId, date.GetClosestMonday().ToUniversalTime(), date.GetClosestSunday().ToUniversalTime());
                    statistics.Add(user, dynamic);
                }
            }

            return statistics;
        }

        /// <summary>
        /// Keeps the user's creator, manager and partner tasks whose span overlaps monday..sunday,
        /// applying the same overlap rule as the day queries in memory. WorkHours sums this user's
        /// own membership WorkingHours across those tasks: 2.5 on one task and 4 on another gives
        /// 6.5. OverdueCount is not limited to the week.
        /// </summary>
        private dynamic GetUserWeeklyTaskStatistics(long userId, DateTime monday, DateTime sunday)
        {
            var tasks = GetUserTasks(userId, null, null, int.MaxValue, 1).Where(t =>
            {
                if (t.DateToStart <= sunday && (t.DateToFinish == null || t.DateToFinish.Value >= monday))
                {
                    return true;
                }
                return false;
            });
            float hours = 0;
            var totalCount = tasks.Count();
            var finishCount = tasks.Where(t => t.Status == TaskStatus.Finished).Count();
            var overdueCount = GetOverdueTasksCount(userId);
            var asEnumerableTasks = tasks.AsEnumerable();
            if (asEnumerableTasks != null && asEnumerableTasks.Any())
            {
                foreach (var task in asEnumerableTasks)
                {
                    hours += GetMemberRecord(task.Id, userId).WorkingHours;
                }
            }

            dynamic statistics = new ExpandoObject();
            statistics.TotalCount = totalCount ;
            statistics.FinishCount = finishCount;
            statistics.OverdueCount = overdueCount;
            statistics.WorkHours = hours;
            return statistics;
        }

        /// <summary>
        /// Passes the table name and the owner and tenant-type column names of the task table, so
        /// tenantTypeService can work on task rows by tenant.
        /// </summary>
        public void DeleteUselessData()
        {
            this.tenantTypeService.DeleteUselessData("Task", "OwnerId", "TenantTypeId");
        }

        public void DeleteUserData(long userId)
        {
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
        }
    }
}
