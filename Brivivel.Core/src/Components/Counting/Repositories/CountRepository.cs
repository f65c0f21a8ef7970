using System;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Counting.Repositories
{
    /// <summary>
    /// 计数仓储：总数在 Counts 表，每日计数在 CountsPerDay 表。
    /// </summary>
    public class CountRepository : Repository<CountEntity>, ICountRepository
    {
        public int Get(string tenantTypeId, string countType, long objectId)
        {
            var sql = Sql.Builder.Select("StatisticsCount").From("Counts")
                .Where("TenantTypeId = @0 and CountType = @1 and ObjectId = @2", tenantTypeId, countType ?? string.Empty, objectId);
            return CreateDAO().FirstOrDefault<int>(sql);
        }

        public void ChangeCount(string tenantTypeId, string countType, long objectId, int changeCount, bool perDay)
        {
            countType = countType ?? string.Empty;
            PetaPocoDatabase dao = CreateDAO();
            dao.OpenSharedConnection();
            try
            {
                int rows = dao.Execute("update Counts set StatisticsCount = StatisticsCount + @0 where TenantTypeId = @1 and CountType = @2 and ObjectId = @3", changeCount, tenantTypeId, countType, objectId);
                if (rows == 0)
                {
                    dao.Insert(new CountEntity { TenantTypeId = tenantTypeId, CountType = countType, ObjectId = objectId, StatisticsCount = changeCount });
                }
                if (perDay)
                {
                    DateTime today = DateTime.UtcNow.Date;
                    rows = dao.Execute("update CountsPerDay set StatisticsCount = StatisticsCount + @0 where TenantTypeId = @1 and CountType = @2 and ObjectId = @3 and ReferenceDate = @4", changeCount, tenantTypeId, countType, objectId, today);
                    if (rows == 0)
                    {
                        dao.Insert(new CountPerDayEntity { TenantTypeId = tenantTypeId, CountType = countType, ObjectId = objectId, ReferenceDate = today, StatisticsCount = changeCount });
                    }
                }
            }
            finally
            {
                dao.CloseSharedConnection();
            }
        }

        public int DeletePerDayCountsBefore(string tenantTypeId, string countType, DateTime date)
        {
            return CreateDAO().Execute("delete from CountsPerDay where TenantTypeId = @0 and CountType = @1 and ReferenceDate < @2", tenantTypeId, countType ?? string.Empty, date);
        }
    }
}
