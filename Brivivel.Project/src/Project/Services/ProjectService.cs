/*
 * Manages projects and their team membership. It writes project records through the repository and
 * uses UserService to keep each project's user-in-team rows in step, tagging them with the Project
 * tenant type id. Create, Delete, UpdateForUserInteam and FinishProject raise EventBus events
 * after the data changes; the delete event carries the former member ids and the update event
 * carries the record read before the update. The two settable properties hold the repository and
 * the user service and must be assigned before the data methods are called. The class also acts as
 * the team service and the user data removal service for projects, mostly by passing calls to the
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brivivel.Core.Components.Teams;
using Brivivel.Project.Repositories;
using Brivivel.Core.Data;
using Brivivel.Project.Models;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Users;
using Brivivel.Project.Extensions;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Projects.EventModules;
using Brivivel.Utilities;

namespace Brivivel.Project.Services
{
    public class ProjectService : ITeamService, IDeleteDataService
    {
        public IProjectRepository projectRepository { get; set; }

        public UserService userService { get; set; }

        public bool Create(ProjectEntity project, IEnumerable<long> userIds, IEnumerable<long> spectators)
        {
            var currentUser = UserContext.CurrentUser;

            // The id is generated here, before the insert, so that the team rows and the event
            // below can use it.
            project.Id = IdGenerator.Next();
            project.UserModified = currentUser.UserId;

            var result = projectRepository.Insert(project);

            // A zero result from the insert counts as failure: the method returns false before any
            // team rows are written or the event fires.
            if (Convert.ToInt64(result) == 0)
            {
                return false;
            }

            // 设置项目经理
            userService.SetTeamLeader(project.UserInCharge, project.Id, null, TenantTypeIds.Instance().Project());

            // 设置项目成员
            userIds = userIds.Where(n => n != project.UserInCharge);

            // The leader was set above and is dropped from the member list by the Where, so this
            // loop gives the leader no second, plain member row. userIds must not be null, because
            // Where throws on a null source.
            foreach (var userId in userIds)
            {
                userService.AddUserInTeam(new UserInTeam()
                {
                    IsManager = false,
                    IsLeader = false,
                    IsSpectator = false,
                    TenantTypeId = TenantTypeIds.Instance().Project(),
                    OwnerId = project.Id,
                    UserId = userId,
                    JoinDate = DateTime.UtcNow
                }, currentUser.UserId);
            }

            // 设置项目旁观者
            if (spectators != null && spectators.Any())
            {
                // The leader is dropped from the spectators as well; a null or empty spectator
                // list skips this whole block.
                spectators = spectators.Where(n => n != project.UserInCharge);

                foreach (var spectator in spectators)
                {
                    userService.SetTeamSpectator(spectator, project.Id, TenantTypeIds.Instance().Project());
                }
            }

            // 触发项目创建后事件
            EventBus<ProjectEntity>.Instance().OnAfter(project, new Brivivel.Events.CommonEventArgs(Brivivel.Events.EventOperationType.Instance().Create()));

            return true;
        }


        public bool Delete(long projectId)
        {
            return Delete(Get(projectId));
        }

        public bool Delete(ProjectEntity project)
        {
            // Team rows are touched only when the repository reports at least one deleted row;
            // otherwise the method returns false and the members stay.
            var deleteResult = projectRepository.Delete(project);

            if (deleteResult > 0)
            {
                // Member ids are read before the next step removes the team rows, so the delete
                // event can still tell who belonged to the project.
                var userIds = userService.GetTeamMemberIds(project.Id);

                //删除项目下用户
                userService.DeleteUserInTeamByTeamId(project.Id);

                // 触发项目删除后事件
                EventBus<ProjectEntity, ProjectDeleteEventArgs>.Instance().OnAfter(project, new ProjectDeleteEventArgs(userIds, UserContext.CurrentUser.UserId));

                return true;
            }

            return false;
        }

        public void Update(ProjectEntity project)
        {
            var currentUser = UserContext.CurrentUser;

            // UserModified is always overwritten here with the current user's id, replacing any
            // value the caller put on the entity.
            project.UserModified = currentUser.UserId;

            projectRepository.Update(project);

        }

        /// <summary>
        /// 项目更新-用户管理于团队中心
        /// </summary>
        /// <param name="project"></param>
        /// <param name="userIds"></param>
        /// <param name="bystanderIds"></param>
        public void UpdateForUserInteam(ProjectEntity project, IEnumerable<long> userIds, IEnumerable<long> bystanderIds)
        {
            // The stored record is read before Update runs. Its UserInCharge is compared with the
            // incoming one below, and the record is passed to the update event at the end.
            var newProject = projectRepository.Get(project.Id);

            Update(project);

            var currentUser = UserContext.CurrentUser;

            // 如果项目经理更改了，重新设置项目经理
            if (project.UserInCharge != newProject.UserInCharge)
            {
                // When the manager changes, the former leader's id is passed along with the new
                // one.
                userService.SetTeamLeader(project.UserInCharge, project.Id, newProject.UserInCharge, TenantTypeIds.Instance().Project());
            }

            //更新项目成员和旁观用户的信息
            if (userIds != null)
            {
                // Example: with stored members {2, 3} and a form list of {1, 3, 4} where the
                // leader is 1, the list becomes {3, 4}. User 2 is then removed, user 3 keeps its
                // row with the flags reset, and user 4 is added.
                userIds = userIds.Where(n => n != project.UserInCharge);

                // Except below is lazy, so the stored members are enumerated only when
                // removedTeamMemberIds is used. The managers (the leader among them) are left out,
                // as in the edit form's member list, so their rows are not deleted.
                var historyTeamMemberIds = userService.GetTeamMembers(project.Id, false).Select(n => n.UserId);

                var removedTeamMemberIds = historyTeamMemberIds.Except(userIds);

                if (removedTeamMemberIds.Any())
                {
                    foreach (var userId in removedTeamMemberIds)
                    {
                        userService.DeleteUserInTeam(userId, project.Id);
                    }
                }

                foreach (var userId in userIds)
                {
                    // An existing row has its manager, leader and spectator flags cleared and is
                    // saved again; when no row exists, a new plain member row is added.
                    var userInTeam = userService.GetUserInTeam(userId, project.Id);

                    if (userInTeam == null)
                    {
                        userService.AddUserInTeam(new UserInTeam()
                        {
                            IsManager = false,
                            IsLeader = false,
                            IsSpectator = false,
                            TenantTypeId = TenantTypeIds.Instance().Project(),
                            OwnerId = project.Id,
                            UserId = userId,
                            JoinDate = DateTime.UtcNow
                        }, currentUser.UserId);
                    }
                    else
                    {
                        userInTeam.Clone();

                        userInTeam.IsManager = false;
                        userInTeam.IsLeader = false;
                        userInTeam.IsSpectator = false;

                        userService.UpdateUserInTeam(userInTeam);
                    }
                }

                // Spectator ids are read after the member rows are written. Any of them found in
                // the filtered member list is passed to DeleteUserInTeam.
                var spectatorIds = userService.GetSpectatorMemberIds(project.Id);

                // 删除已存在的旁观人员中，项目参与者
                removedTeamMemberIds = spectatorIds.Where(n => userIds.Contains(n));

                if (removedTeamMemberIds.Any())
                {
                    foreach (var userId in removedTeamMemberIds)
                    {
                        userService.DeleteUserInTeam(userId, project.Id);
                    }
                }
            }


            //建立旁观和成员之间的联系
            var oldBystanderIds = userService.GetSpectatorMemberIds(project.Id);

            // oldBystanderIds was read after the member changes above, so it reflects them. A null
            // bystanderIds removes every stored spectator in the else branch, while a non-null
            // list, even an empty one, replaces the stored set.
            if (bystanderIds != null)
            {
                bystanderIds = bystanderIds.Where(n => n != project.UserInCharge);

                // Example: with stored spectators {5, 6} and a requested list of {6, 7}, user 5 is
                // deleted, then SetTeamSpectator runs for 6 and 7.
                var removedIds = oldBystanderIds.Except(bystanderIds);

                if (removedIds.Any())
                {
                    foreach (var userId in removedIds)
                    {
                        userService.DeleteUserInTeam(userId, project.Id);
                    }
                }

                foreach (var userId in bystanderIds)
                {
                    userService.SetTeamSpectator(userId, project.Id, TenantTypeIds.Instance().Project());
                }



                var allTeamMemberId = userService.GetTeamMembers(project.Id).Select(n => n.UserId);

                var removedMemberIds = allTeamMemberId.Where(n => bystanderIds.Contains(n));
                if (removedMemberIds.Any())
                {
                    foreach (var userId in removedMemberIds)
                    {
                        userService.DeleteUserInTeam(userId, project.Id);
                    }
                }
            }
            else
            {
                if (oldBystanderIds != null && oldBystanderIds.Count() > 0)
                {
                    foreach (var userId in oldBystanderIds)
                    {
                        userService.DeleteUserInTeam(userId, project.Id);
                    }
                }
            }

            // The event receives both the entity as saved and the record read at the start, with
            // the UserModified stamped by Update as the acting user.
            EventBus<ProjectEntity, ProjectUpdateEventArgs>.Instance().OnAfter(project, new ProjectUpdateEventArgs(newProject, project.UserModified));

        }

        public void FinishProject(long projectId, long userId)
        {
            // The status change is saved first; the entity is then read again and passed to the
            // finish event.
            UpdateStatus(projectId, userId, ProjectStatus.Finished);

            var entity = Get(projectId);

            EventBus<ProjectEntity>.Instance().OnAfter(entity, new CommonEventArgs(ProjectEventOperationTypeExtensions.FinishProject(EventOperationType.Instance())));
        }

        public void StartProject(long projectId, long userId)
        {
            UpdateStatus(projectId, userId, ProjectStatus.Started);
        }

        private void UpdateStatus(long projectId, long userId, ProjectStatus projectStatus)
        {
            var project = Get(projectId);

            // The fields are set on the object that Clone returns, not on the one that Get
            // returned.
            project = project.Clone();

            project.Status = projectStatus;
            project.DateModified = DateTime.UtcNow;
            project.UserModified = userId;

            // Only finishing forces Progress to 100 and stamps DateFinished; starting leaves both
            // fields unchanged.
            if (projectStatus == ProjectStatus.Finished)
            {
                project.Progress = 100;
                project.DateFinished = DateTime.UtcNow;
            }

            Update(project);
        }



        public ProjectEntity Get(long projectId)
        {
            return projectRepository.Get(projectId);
        }

        public IEnumerable<ProjectEntity> Gets(IEnumerable<long> projectIds)
        {
            return projectRepository.PopulateEntitiesByEntityIds<long>(projectIds);
        }

        public PagingDataSet<ProjectEntity> Gets(int pageSize, int pageIndex)
        {
            return projectRepository.Gets(pageSize, pageIndex);
        }

        public PagingDataSet<ProjectEntity> GetUserInchargeProjects(long userId, int pageSize, int pageIndex)
        {
            // The Incharge, Appointed, Joined and Related lists all use the same
            // unfinished-projects query and differ only in the relation they pass.
            return projectRepository.GetUserNotFinishedProjects(userId, ProjectUserRelation.Incharge, pageSize, pageIndex);
        }

        public PagingDataSet<ProjectEntity> GetUserAppointedProjects(long userId, int pageSize, int pageIndex)
        {
            return projectRepository.GetUserNotFinishedProjects(userId, ProjectUserRelation.Appointed, pageSize, pageIndex);
        }

        public PagingDataSet<ProjectEntity> GetUserJoinedProjects(long userId, int pageSize, int pageIndex)
        {
            return projectRepository.GetUserNotFinishedProjects(userId, ProjectUserRelation.Joined, pageSize, pageIndex);
        }

        public IEnumerable<ProjectEntity> GetUserRelatedProjects(long userId, ProjectUserRelation projectUserRelation)
        {
           // Returns the projects for the given relation, all on one
           // page.
           return projectRepository.GetUserNotFinishedProjects(userId, projectUserRelation, int.MaxValue, 1);
        }

        public PagingDataSet<ProjectEntity> GetUserRelatedProjects(long userId, int pageSize, int pageIndex)
        {
            return projectRepository.GetUserNotFinishedProjects(userId, ProjectUserRelation.Related, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取个人旁观的项目
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<ProjectEntity> GetSpectatorProjects(long userId)
        {
            return projectRepository.GetUserNotFinishedProjects(userId, ProjectUserRelation.Spectator, int.MaxValue, 1);
        }

        public PagingDataSet<ProjectEntity> GetUserFinishedProjects(long userId, int pageSize, int pageIndex)
        {
            return projectRepository.GetUserFinishedProjects(userId, pageSize, pageIndex);
        }

        public PagingDataSet<ProjectEntity> GetOrganizationOverdueProjects(long userId, bool hasPermissionToPrivate, int pageSize, int pageIndex)
        {
            return projectRepository.GetOrganizationOverdueProjects(userId, hasPermissionToPrivate, pageSize, pageIndex);
        }

        public PagingDataSet<ProjectEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex)
        {
            return projectRepository.GetsForAdmin(keyword, organizationId, pageSize, pageIndex);
        }

        #region IDeleteDataService 成员

        public void DeleteUselessData()
        {
        }

        public void DeleteUserData(long userId)
        {
            // Removing and handing over a user's project data are left entirely to the repository.
            projectRepository.DeleteUserData(userId);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            projectRepository.TakeoverUserData(fromUserId, toUserId);
        }

        #endregion

        #region ITeamService 成员

        public string TenantTypeId
        {
            // This is the same tenant type id that the class passes with every team row it writes.
            get { return TenantTypeIds.Instance().Project(); }
        }

        Brivivel.Core.Components.Teams.Team ITeamService.Get(long teamId)
        {
            // The explicit interface member returns the ProjectEntity where a Team is expected.
            return Get(teamId);
        }

        public string HomeUrl(long teamId)
        {
            // Uses the default tab, so the URL carries only the id.
            return Brivivel.Core.SiteUrls.Instance().ProjectHome(teamId);
        }
        #endregion
    }
}
