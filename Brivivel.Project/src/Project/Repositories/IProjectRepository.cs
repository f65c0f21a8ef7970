/*
 * Declares the project queries beyond the base repository: paged lists of all projects, of a
 * user's unfinished projects by relation, and of finished and organization overdue projects, plus
 * an admin search by keyword and organization. It also declares removing a user's data or handing
 * it over to another user. ProjectService passes these calls straight through.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Project.Models;

namespace Brivivel.Project.Repositories
{
    public interface IProjectRepository : IRepository<ProjectEntity>
    {
        PagingDataSet<ProjectEntity> Gets(int pageSize, int pageIndex);
        PagingDataSet<ProjectEntity> GetUserNotFinishedProjects(long userId, ProjectUserRelation projectUserRelation, int pageSize, int pageIndex);
        PagingDataSet<ProjectEntity> GetUserFinishedProjects(long userId, int pageSize, int pageIndex);
        PagingDataSet<ProjectEntity> GetOrganizationOverdueProjects(long userId, bool hasPermissionToPrivate, int pageSize, int pageIndex);
        void DeleteUserData(long userId);
        void TakeoverUserData(long fromUserId, long toUserId);
        PagingDataSet<ProjectEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex);
    }
}
