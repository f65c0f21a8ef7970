/*
 * Queries and bulk-updates notices by the receiving user's id, using SQL conditions on ToUserId
 * and IsHandled.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Notices.Repositories
{
    /// <summary>
    /// Notices by receiving user; changes of many rows go through the entities so that the cache
    /// drops them.
    /// </summary>
    public class NoticeRepository : Repository<Notice>, INoticeRepository
    {
        public int GetUnhandledCount(long userId)
        {
            var sql = new Sql("SELECT COUNT(*) FROM Notice WHERE ToUserId = @0 AND IsHandled = @1", userId, false);
            return CreateDAO().ExecuteScalar<int>(sql);
        }

        public void SetHandledAll(long userId)
        {
            var sql = Sql.Builder.Where("ToUserId = @0", userId).Where("IsHandled = @0", false);
            // Each unhandled notice is loaded and updated on its own, so ten unhandled notices
            // cost ten updates.
            foreach (var notice in CreateDAO().Fetch<Notice>(sql))
            {
                notice.IsHandled = true;
                Update(notice);
            }
        }

        public PagingDataSet<Notice> GetNotices(long userId, bool? isHandled, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Where("ToUserId = @0", userId);
            // A null isHandled adds no condition and returns handled and unhandled notices
            // together.
            if (isHandled.HasValue)
            {
                sql.Where("IsHandled = @0", isHandled.Value);
            }
            // Id DESC lists the newest inserts first, since Id is auto-increment.
            sql.OrderBy("Id DESC");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
