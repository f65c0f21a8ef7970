/*
 * Builds PetaPoco SQL for paged project lists and passes each query, with pageSize and pageIndex,
 * to GetPagingEntities from the base repository. The per-user lists select projects by the user's
 * role: creator, person in charge, or a UserInTeam row under the project tenant type. They
 * separate finished from unfinished work by Status. The delete and takeover methods run raw SQL
 * statements through CreateDAO against the Project table.
 */
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Project.Extensions;
using Brivivel.Project.Models;
using Brivivel.Utilities;
using System;
using System.Linq;

namespace Brivivel.Project.Repositories
{
    public class ProjectRepository : Repository<ProjectEntity>, IProjectRepository
    {
        /// <summary>
        ///   分页获取项目记录
        /// </summary>
        public PagingDataSet<ProjectEntity> Gets(int pageSize, int pageIndex)
        {
            // No filter and no ORDER BY, so rows come back in whatever order the database returns
            // them.
            var builder = Sql.Builder.Select("*");
            var sql = builder.From("Project");
            return this.GetPagingEntities(pageSize, pageIndex, sql);
        }


        /// <summary>
        /// 获取用户相关的非完成状态的项目
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectUserRelation"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<ProjectEntity> GetUserNotFinishedProjects(long userId, ProjectUserRelation projectUserRelation,int pageSize, int pageIndex)
        {
            var builder = Sql.Builder;
            builder.Select("*");
            builder.From("Project");
            // Each relation adds its own WHERE clause. A value not handled here adds none, so the
            // result is every unfinished project.
            switch (projectUserRelation)
            { 
                case ProjectUserRelation.Incharge:
                    builder.Where("UserInCharge = @0", userId);
                    break;
                // Projects the user created but someone else leads.
                case ProjectUserRelation.Appointed:
                    builder.Where("UserCreated = @0", userId)
                           .Where("UserInCharge <> @0", userId);
                    break;
                case ProjectUserRelation.Joined:
                    // Team memberships of the user in project teams where the user is not a
                    // manager.
                    builder.Where("id in" +
                            "(select ownerId " +
                            "from UserInTeam " +
                            "where UserId = @0 and TenantTypeId = @1 and isManager = @2)", userId, TenantTypeIds.Instance().Project(), false);
                    break;
                case ProjectUserRelation.Related:
                    // Matches either a non-spectator membership of the user in a project team or
                    // any non-spectator UserInTeam row whose UserCreated is the user. @0 and @2
                    // are reused in both subqueries.
                    builder.Where("Id in" +
                            "(select ownerId " +
                            "from UserInTeam " +
                            "where UserId = @0 and TenantTypeId = @1 and IsSpectator <> @2) or Id in " +
                            "(select ownerId " +
                            "from UserInTeam " +
                            "where UserCreated = @0 and IsSpectator <> @2)", userId, TenantTypeIds.Instance().Project(), true);
                    break;
                case ProjectUserRelation.Spectator:
                    // Only memberships flagged as spectator.
                    builder.Where("Id in" +
                            "(select ownerId " +
                            "from UserInTeam " +
                            "where UserId = @0 and TenantTypeId = @1 and IsSpectator=@2)", userId, TenantTypeIds.Instance().Project(), true);
                    break;

            }

            // Added after the switch, so it is ANDed with whichever relation clause was chosen;
            // the nearest deadline comes first.
            builder.Where("Status <> @0", ProjectStatus.Finished)
                   .OrderBy("DateToFinish asc");
            return this.GetPagingEntities(pageSize, pageIndex, builder);
        }

        /// <summary>
        /// 获取用户完成状态的项目
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<ProjectEntity> GetUserFinishedProjects(long userId, int pageSize, int pageIndex)
        {
            var builder = Sql.Builder;
            builder.Select("*")
                   .From("Project")
                   .Where("Status = @0", ProjectStatus.Finished)
                   .Where("UserCreated = @0 or id in" +
                            "(select ownerId " +
                            "from UserInTeam " +
                            "where UserId = @0 and TenantTypeId = @1)", userId, TenantTypeIds.Instance().Project())
                   .OrderBy("DateFinished desc");
            return this.GetPagingEntities(pageSize, pageIndex, builder);
        }

        /// <summary>
        /// 获取机构下端项目(未完成)
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="hasPermissionToPrivate">是否有权限浏览私有项目</param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<ProjectEntity> GetOrganizationOverdueProjects(long userId, bool hasPermissionToPrivate, int pageSize, int pageIndex)
        {
            var builder = Sql.Builder;
            // Overdue means DateToFinish is earlier than the current UTC time and the project is
            // not finished, so stored deadlines are compared as UTC.
            builder.Where("DateToFinish < @0", DateTime.UtcNow)
                   .Where("Status <> @0", ProjectStatus.Finished);

            //如果没有权限查看私有项目，则过滤私有项目
            if (!hasPermissionToPrivate)
            {
                // Keeps a private project only when the user has a UserInTeam row for it under the
                // project tenant type; Project.Id ties the subquery to the outer row.
                builder.Where("Project.IsPublic = 1\r\n                        or(exists (select OwnerId from UserInTeam where userId = @0 and TenantTypeId = @1 and OwnerId = Project.Id)\r\n                    )", userId, TenantTypeIds.Instance().Project());
            }

            builder.OrderBy("DateToFinish asc");

            return this.GetPagingEntities(pageSize, pageIndex, builder);
        }

        /// <summary>
        /// 获取项目(后台显示)
        /// </summary>
        public PagingDataSet<ProjectEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex)
        {
            var builder = Sql.Builder;
            // Filters by organization only for a positive id; null or 0 leaves projects from all
            // organizations.
            if (organizationId.HasValue && organizationId > 0 && organizationId.HasValue)
            {
                builder.Where("OrganizationId = @0", organizationId);
            }

            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword passes through StripSQLInjection and is wrapped in %, so "web"
                // matches any Name containing it. A null or empty keyword skips the filter.
                builder.Where("Name like @0", "%" + StringUtility.StripSQLInjection(keyword) + "%");
            }
            return this.GetPagingEntities(pageSize, pageIndex, builder);
        }

        /// <summary>
        /// 删除用户的数据
        /// </summary>
        /// <param name="userId">将删除的用户的ID</param>
        public void DeleteUserData(long userId)
        {
            // One statement removes every project the user leads or created.
            Sql builder = Sql.Builder.Append("delete from Project where UserInCharge = @0 or UserCreated = @0", userId);
            this.CreateDAO().Execute(builder);
        }

        /// <summary>
        /// 用户数据交接
        /// </summary>
        /// <param name="fromUserId">交出数据的用户Id</param>
        /// <param name="toUserId">承接数据的用户Id</param>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // Creator and in-charge columns are moved by separate statements. A project where
            // fromUserId held both roles has both columns set to toUserId.
            var createSql = Sql.Builder.Append("update project set UserCreated = @0 where UserCreated = @1", toUserId, fromUserId);
            var inChargeSql = Sql.Builder.Append("update project set UserInCharge = @0 where UserInCharge = @1", toUserId, fromUserId);
            this.CreateDAO().Execute(createSql);
            this.CreateDAO().Execute(inChargeSql);
        }
    }
}
