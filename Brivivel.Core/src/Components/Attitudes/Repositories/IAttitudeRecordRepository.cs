/*
 * Declares storage for single attitude records keyed by user, object and tenant type, with
 * per-user deletion and a capped member list.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Attitudes.Repositories
{
    public interface IAttitudeRecordRepository : IRepository<AttitudeRecord>
    {
        void DeleteUserData(long userId);

        AttitudeRecord Get(long userId, long objectId, string tenantTypeId);

        IEnumerable<AttitudeRecord> GetAttitudeMembers(string tenantTypeId, long objectId, bool isSupport, int topNumber);
    }
}
