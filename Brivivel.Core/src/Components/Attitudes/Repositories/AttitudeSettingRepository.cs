/*
 * Looks up the single setting for a tenant type, consulting the cache by tenant type id first. On
 * a miss it reads the first matching row and stores it under that key.
 */
using Brivivel.Caching;
using Brivivel.Core.Data;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Attitudes.Repositories
{
	public class AttitudeSettingRepository : Repository<AttitudeSetting>, IAttitudeSettingRepository
	{
        public AttitudeSetting Get(string tenantTypeId)
        {
            // One key per tenant type, so each type's setting is cached separately.
            var cacheKey = string.Format("AttitudeSetting::TenantTypeId-{0}", tenantTypeId);
            var obj = cacheService.Get<AttitudeSetting>(cacheKey);
            if (obj == null)
            {
                var sql = Sql.Builder.Where("TenantTypeId = @0", tenantTypeId);
                obj = CreateDAO().FirstOrDefault<AttitudeSetting>(sql);
                cacheService.Add(cacheKey, obj, CachingExpirationType.SingleObject);
            }

            return obj;
        }
	}
}
