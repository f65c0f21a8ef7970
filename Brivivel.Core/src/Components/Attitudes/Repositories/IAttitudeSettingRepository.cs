/*
 * Adds lookup of one AttitudeSetting per tenant type id to the generic repository.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Attitudes.Repositories
{
    public interface IAttitudeSettingRepository : IRepository<AttitudeSetting>
    {
        AttitudeSetting Get(string tenantTypeId);
    }
}
