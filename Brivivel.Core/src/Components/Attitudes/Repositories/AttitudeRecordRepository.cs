/*
 * Queries and deletes AttitudeRecord rows by user, object and tenant type, with no caching of its
 * own.
 */
using System.Collections.Generic;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Attitudes.Repositories
{
	public class AttitudeRecordRepository:Repository<AttitudeRecord>, IAttitudeRecordRepository
	{
		public void DeleteUserData(long userId)
		{
			// Deletes every vote the user cast, across all tenant types.
			var sql = Sql.Builder.Append("delete from AttitudeRecord where userId = @0", userId);
            CreateDAO().Execute(sql);
		}

		public AttitudeRecord Get(long userId, long objectId, string tenantTypeId)
		{
			var sql = Sql.Builder.Where("UserId = @0", userId)
				.Where("ObjectId = @0", objectId)
				.Where("TenantTypeId = @0", tenantTypeId);
			// Null means this user has not voted, which AttitudeService treats as a first vote.
			var record = CreateDAO().FirstOrDefault<AttitudeRecord>(sql);
			return record;
		}

		public IEnumerable<AttitudeRecord> GetAttitudeMembers(string tenantTypeId, long objectId, bool isSupport, int topNumber)
		{
			var sql = Sql.Builder.Where("ObjectId = @0", objectId)
							   .Where("TenantTypeId = @0", tenantTypeId)
							   .Where("IsSupport = @0", isSupport);
			// Returns the first page of topNumber matching records.
			var records = CreateDAO().Fetch<AttitudeRecord>(1, topNumber, sql);
			return records;
		}
	}
}
