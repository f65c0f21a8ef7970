/*
 * Writes only the run-status columns of a system task (last start, last end, next start, running
 * flag) with a raw SQL update by Id. It then raises the base repository's update hook.
 */
using System.Linq;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.SystemTasks.Repositories
{
    public class SystemTaskRepository : Repository<SystemTask>, ISystemTaskRepository
    {
        public void SaveTaskStatus(SystemTask taskDetail)
        {
            var sql = Sql.Builder;
            sql.Append(@"update SystemTask 
                       set LastStart = @0, LastEnd = @1,NextStart = @2,IsRunning = @3
                       where Id = @4", taskDetail.LastStart, taskDetail.LastEnd, taskDetail.NextStart, taskDetail.IsRunning, taskDetail.Id);
            CreateDAO().Execute(sql);
            // Called after Execute, so anything on the update hook sees the row already written.
            OnUpdated(taskDetail);
        }
    }
}
