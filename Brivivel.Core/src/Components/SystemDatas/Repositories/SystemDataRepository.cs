using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.SystemDatas.Repositories
{
    /// <summary>
    /// 系统数据仓储，表 SystemData（以 DataKey 为主键）。
    /// </summary>
    public class SystemDataRepository : Repository<SystemData>, ISystemDataRepository
    {
        /// <summary>
        /// 数字型数据加上 addValue（没有记录时新建）。
        /// </summary>
        public void AddLong(string dataKey, long addValue)
        {
            Change(dataKey, addValue);
        }

        /// <summary>
        /// 数字型数据改变 number。
        /// </summary>
        public void Change(string dataKey, long number)
        {
            int rows = CreateDAO().Execute("update SystemData set LongValue = LongValue + @0 where DataKey = @1", number, dataKey);
            if (rows == 0)
            {
                Insert(new SystemData { DataKey = dataKey, LongValue = number });
            }
            else
            {
                cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(dataKey));
            }
        }

        /// <summary>
        /// 小数型数据改变 number。
        /// </summary>
        public void Change(string dataKey, decimal number)
        {
            int rows = CreateDAO().Execute("update SystemData set DecimalValue = DecimalValue + @0 where DataKey = @1", number, dataKey);
            if (rows == 0)
            {
                Insert(new SystemData { DataKey = dataKey, DecimalValue = number });
            }
            else
            {
                cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(dataKey));
            }
        }
    }
}
