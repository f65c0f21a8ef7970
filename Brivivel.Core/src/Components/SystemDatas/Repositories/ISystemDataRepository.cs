/*
 * Declares keyed system data updates: AddLong with a long, and Change overloads for long or
 * decimal numbers.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.SystemDatas.Repositories
{
    public interface ISystemDataRepository : IRepository<SystemData>
    {
        void AddLong(string dataKey, long addValue);

        void Change(string dataKey, long number);

        void Change(string dataKey, decimal number);
    }
}
