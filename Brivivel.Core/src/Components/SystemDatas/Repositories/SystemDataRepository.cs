/*
 * Adds a signed amount to the whole number or the decimal kept under a data key, using one upsert
 * statement that creates the row when the key is new. After the write it removes the cached copy
 * of that entity.
 */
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
            // Same as Change with a long amount.
            Change(dataKey, addValue);
        }

        /// <summary>
        /// 数字型数据改变 number。
        /// </summary>
        public void Change(string dataKey, long number)
        {
            // For a new key, number becomes the starting value; for an existing key, the database
            // adds it to the stored value within the statement. A negative number lowers the
            // value, so 100 plus -30 becomes 70.
            CreateDAO().Execute("insert into SystemData (DataKey, LongValue) values (@0, @1) on duplicate key update LongValue = LongValue + @1", dataKey, number);
            // The cached entity is removed after the write so that a copy holding the old value is
            // not served.
            cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(dataKey));
        }

        /// <summary>
        /// 小数型数据改变 number。
        /// </summary>
        public void Change(string dataKey, decimal number)
        {
            CreateDAO().Execute("insert into SystemData (DataKey, DecimalValue) values (@0, @1) on duplicate key update DecimalValue = DecimalValue + @1", dataKey, number);
            cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(dataKey));
        }
    }
}
