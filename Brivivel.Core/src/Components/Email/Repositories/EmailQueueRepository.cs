using System;
using System.Collections.Generic;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Email.Repositories
{
    /// <summary>
    /// The mail queue: items whose next try time has come, higher priority first, then oldest.
    /// </summary>
    public class EmailQueueRepository : Repository<EmailQueueItem>, IEmailQueueRepository
    {
        public IEnumerable<EmailQueueItem> Dequeue(int maxNumber)
        {
            var sql = Sql.Builder.Where("NextTryTime <= @0", DateTime.UtcNow).OrderBy("Priority DESC", "Id");
            if (maxNumber > 0)
            {
                return CreateDAO().Fetch<EmailQueueItem>(1, maxNumber, sql);
            }
            return CreateDAO().Fetch<EmailQueueItem>(sql);
        }
    }
}
