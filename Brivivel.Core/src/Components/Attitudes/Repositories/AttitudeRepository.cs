/*
 * Keeps Attitude tallies with in-place SQL increments and decrements rather than loading and
 * saving entities. Every statement moves Result together with the counts, keeping it equal to
 * SupportCount minus OpposeCount. It also caches top-ranked object ids per tenant type and size.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Caching;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Attitudes.Repositories
{
	public class AttitudeRepository:Repository<Attitude>, IAttitudeRepository
	{
		public void Create(Attitude entity, bool isSupport)
		{
			var sql = Sql.Builder;
			if (isSupport)
			{
				// If a row for this object and type already exists, the entity's counts are
				// ignored and the existing row gains one support and one Result. Otherwise the
				// prepared counts are inserted as given.
				sql.Append(
				@"if not exists(select * from Attitude where ObjectId=@0 and TenantTypeId=@1)
	                            begin
	                                insert into Attitude(ObjectId, TenantTypeId, SupportCount, OpposeCount, Result)
	                                values(@0, @1, @2, @3, @4)
	                            end
                            else
	                            begin
	                                update Attitude set SupportCount = SupportCount + 1, Result = Result + 1 where ObjectId = @0 and TenantTypeId = @1
	                            end", entity.ObjectId, entity.TenantTypeId, entity.SupportCount, entity.OpposeCount, entity.Result);
			}
			else
			{
				// Oppose variant: an existing row gains one OpposeCount and loses one Result.
				sql.Append(
				@"if not exists(select * from Attitude where ObjectId=@0 and TenantTypeId=@1)
	                            begin
	                                insert into Attitude(ObjectId, TenantTypeId, SupportCount, OpposeCount, Result)
	                                values(@0, @1, @2, @3, @4)
	                            end
                            else
	                            begin
	                                update Attitude set OpposeCount = OpposeCount + 1, Result = Result - 1 where ObjectId = @0 and TenantTypeId = @1
	                            end", entity.ObjectId, entity.TenantTypeId, entity.SupportCount, entity.OpposeCount, entity.Result);
			}
            CreateDAO().Execute(sql);
		}

		public void UpdateSupportCount(long attitudeId, bool isPlus)
		{
			var sql = Sql.Builder;
			if (isPlus)
			{
				// Each support change moves Result by the same step.
				sql.Append(@"update Attitude set SupportCount = SupportCount + 1,  Result = Result + 1 where Id = @0", attitudeId);
			}
			else
			{
				sql.Append(@"update Attitude set SupportCount = SupportCount - 1, Result = Result - 1 where Id = @0", attitudeId);
			}
			CreateDAO().Execute(sql);
		}

		public void UpdateOpposeCount(long attitudeId, bool isPlus)
		{
			var sql = Sql.Builder;
			if (isPlus)
			{
				// Opposes count against the score: adding one lowers Result, and removing one
				// raises it.
				sql.Append(@"update Attitude set OpposeCount = OpposeCount + 1, Result = Result - 1 where Id = @0", attitudeId);
			}
			else
			{
				sql.Append(@"update Attitude set OpposeCount = OpposeCount - 1, Result = Result + 1 where Id = @0", attitudeId);
			}
			CreateDAO().Execute(sql);
		}

        public Attitude Get(long objectId, string tenantTypeId)
        {
            var sql = Sql.Builder
				.Where("ObjectId = @0", objectId)
                .Where("TenantTypeId = @0", tenantTypeId);
            // Returns null when the object has no tally yet.
            var attitude = CreateDAO().FirstOrDefault<Attitude>(sql);
            return attitude;
        }


		public IEnumerable<long> GetTopObjectIds(string tenantTypeId, int topNumber)
		{
			// The key includes topNumber, so each requested size is cached separately. The count
			// updates in this class do not clear it.
			var cacheKey = string.Format("Attitude-GetTopObjectIds::TenantTypeId-{0};TopNumber-{1};", tenantTypeId, topNumber);
			var result = cacheService.Get<IEnumerable<long>>(cacheKey);
			if (result == null)
			{
				var sql = Sql.Builder.Select("ObjectId").From("Attitude")
					.Where("TenantTypeId = @0", tenantTypeId).OrderBy("Result Desc");
				// Ids come back highest Result first, following the ORDER BY built above.
				result = CreateDAO().FetchTopPrimaryKeys(topNumber, "Id", sql).Cast<long>();
				cacheService.Add(cacheKey, result, CachingExpirationType.UsualSingleObject);
			}
			return result;
		}
	}
}
