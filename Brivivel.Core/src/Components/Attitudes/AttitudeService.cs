/*
 * Handles support and oppose votes by combining a per-user AttitudeRecord with a shared per-object
 * Attitude tally. Each vote first looks up both. A first vote inserts a record, raises an event
 * and then creates or increments the tally. A repeat vote consults the tenant type's
 * AttitudeSetting to decide between withdrawing, flipping or doing nothing. Events are raised on
 * the long-keyed AttitudeEventArgs bus, where AttitudePointEventModule turns them into point
 * changes for ownerId. The remaining methods are read helpers and cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Attitudes.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Mvc;

namespace Brivivel.Core.Components.Attitudes
{
	public class AttitudeService : IDeleteDataService
	{
		public IAttitudeRepository attitudeRepository { get; set; }

		public IAttitudeRecordRepository attitudeRecordRepository { get; set; }

		public IAttitudeSettingRepository attitudeSettingRepository { get; set; }

		public TenantTypeService tenantTypeService { get; set; }

		public UserService userService { get; set; }

		/// <summary>
		/// ownerId only travels in the event args; the default 0 is passed on unchanged.
		/// </summary>
		public void Support(long userId, long objectId, string tenantTypeId, long ownerId = 0)
		{
			var record = attitudeRecordRepository.Get(userId, objectId, tenantTypeId);
			// attitude is null until the object receives its first vote of this tenant type.
			var attitude = attitudeRepository.Get(objectId, tenantTypeId);
			//该用户首次顶
			if (record == null)
			{
				CreateAttitudeRecord(userId, objectId, tenantTypeId, true);
				// The event fires after the record insert but before the tally changes, so
				// handlers see the new record with the old counts.
				EventBus<long, AttitudeEventArgs>.Instance().OnAfter(objectId, new AttitudeEventArgs(ownerId, userId, EventOperationType.Instance().Support()));
				if (attitude == null)
				{
					// AttitudeRepository.Create increments instead of inserting if a row for this
					// object and type already exists by then.
					CreateAttitude(objectId, tenantTypeId, true);
				}
				else
				{
					attitudeRepository.UpdateSupportCount(attitude.Id, true);
				}
			}
			else
			{
				// Without AllowReverse, a repeat Support changes nothing in either mode.
				var attitudeSetting = attitudeSettingRepository.Get(tenantTypeId);
				//单向模式
				if (attitudeSetting.Mode == AttitudeMode.Unidirection)
				{
					if (attitudeSetting.AllowReverse == true)
					{
						// In unidirectional mode a second Support is a withdrawal. The record is
						// removed, an Oppose event lets the points module deduct points, and
						// SupportCount and Result each drop by one.
						attitudeRecordRepository.Delete(record);
						EventBus<long, AttitudeEventArgs>.Instance().OnAfter(objectId, new AttitudeEventArgs(ownerId, userId, EventOperationType.Instance().Oppose()));
						attitudeRepository.UpdateSupportCount(attitude.Id, false);
					}
				}
				//双向模式
				else
				{
					if (attitudeSetting.AllowReverse == true)
					{
						// Only a prior oppose is flipped. Example: counts 3 support, 1 oppose,
						// Result 2 become 4, 0 and 4.
						if (!record.IsSupport)
						{
							record.IsSupport = true;
							attitudeRecordRepository.Update(record);
							//当从不喜欢变成喜欢，只需要触发喜欢
							EventBus<long, AttitudeEventArgs>.Instance().OnAfter(objectId, new AttitudeEventArgs(ownerId, userId, EventOperationType.Instance().Support()));
							attitudeRepository.UpdateSupportCount(attitude.Id, true);
							attitudeRepository.UpdateOpposeCount(attitude.Id, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// A first Oppose creates an opposing record regardless of mode. A repeat Oppose never
		/// withdraws, and in unidirectional mode it does nothing.
		/// </summary>
		public void Oppose(long userId, long objectId, string tenantTypeId, long ownerId = 0)
		{
			var record = attitudeRecordRepository.Get(userId, objectId, tenantTypeId);
			var attitude = attitudeRepository.Get(objectId, tenantTypeId);
			//该用户首次踩
			if (record == null)
			{
				CreateAttitudeRecord(userId, objectId, tenantTypeId, false);
				EventBus<long, AttitudeEventArgs>.Instance().OnAfter(objectId, new AttitudeEventArgs(ownerId, userId, EventOperationType.Instance().Oppose()));
				if (attitude == null)
				{
					CreateAttitude(objectId, tenantTypeId, false);
				}
				else
				{
					attitudeRepository.UpdateOpposeCount(attitude.Id, true);
				}
			}
			else
			{
				var attitudeSetting = attitudeSettingRepository.Get(tenantTypeId);
				//双向模式
				if (attitudeSetting.Mode == AttitudeMode.Bidirection)
				{
					if (attitudeSetting.AllowReverse == true)
					{
						// Example: counts 4 support, 0 oppose, Result 4 become 3, 1 and 2.
						if (record.IsSupport)
						{
							record.IsSupport = false;
							attitudeRecordRepository.Update(record);
							//当从喜欢变成不喜欢，只需要触发不喜欢
							EventBus<long, AttitudeEventArgs>.Instance().OnAfter(objectId, new AttitudeEventArgs(ownerId, userId, EventOperationType.Instance().Oppose()));
							attitudeRepository.UpdateSupportCount(attitude.Id, false);
							attitudeRepository.UpdateOpposeCount(attitude.Id, true);
						}
					}
				}
			}
		}

		public Attitude GetAttitude(long objectId, string tenantTypeId)
		{
			return attitudeRepository.Get(objectId, tenantTypeId);
		}

		public AttitudeRecord GetAttitudeRecord(long userId, long objectId, string tenantTypeId)
		{
			return attitudeRecordRepository.Get(userId, objectId, tenantTypeId);
		}

		public bool HasSupportted(long userId, long objectId, string tenantTypeId)
		{
			var record = GetAttitudeRecord(userId, objectId, tenantTypeId);
			// No record counts as not supported, the same as an opposing record.
			if ((record != null) && record.IsSupport == true)
			{
				return true;
			}
			return false;
		}

		public IEnumerable<long> GetTopObjectIds(string tenantTypeId, int topNumber)
		{
			return attitudeRepository.GetTopObjectIds(tenantTypeId, topNumber);
		}

		public IEnumerable<AttitudeRecord> GetAttitudeMembers(string tenantTypeId, long objectId, bool isSupport, int topNumber)
		{
			return attitudeRecordRepository.GetAttitudeMembers(tenantTypeId, objectId, isSupport, topNumber);
		}


        private void CreateAttitude(long objectId, string tenantTypeId, bool isSupport)
        {
            var attitude = new Attitude();
            attitude.ObjectId = objectId;
            attitude.TenantTypeId = tenantTypeId;
            // Initial values describe exactly one vote, so Result already equals SupportCount
            // minus OpposeCount.
            if(isSupport)
            {
                attitude.SupportCount = 1;
                attitude.Result = 1;
            }
            else
            {
                attitude.OpposeCount = 1;
                attitude.Result = -1;
            }
            // isSupport tells the repository which counter to increment if the row already exists.
            attitudeRepository.Create(attitude, isSupport);
        }

        private void CreateAttitudeRecord(long userId, long objectId, string tenantTypeId, bool isSupport)
        {
            var attitudeRecord = new AttitudeRecord();
            attitudeRecord.UserId = userId;
            attitudeRecord.ObjectId = objectId;
            attitudeRecord.TenantTypeId = tenantTypeId;
            attitudeRecord.IsSupport = isSupport;
            attitudeRecordRepository.Insert(attitudeRecord);
        }


        public AttitudeSetting GetAttitudeSetting(string tenantTypeId)
        {
            return attitudeSettingRepository.Get(tenantTypeId);
        }

        public object GetSupportData(long userId, long objectId, string tenantTypeId, long ownerId)
        {
            var isSupported = HasSupportted(userId, objectId, tenantTypeId);
            var supportOpposeUrl = SiteUrls.Instance()._SupportOppose(tenantTypeId, objectId, ownerId, true);
            IEnumerable<long> supporterIds = null;
            // int.MaxValue as the page size fetches every supporting record in one page.
            var attitudeRecords = GetAttitudeMembers(tenantTypeId, objectId, true, int.MaxValue);
            if (attitudeRecords != null && attitudeRecords.Any())
            {
                // supporterIds stays null when nobody has supported. The query is deferred and
                // runs when the adapter enumerates it.
                supporterIds = (from m in attitudeRecords select m.UserId);
            }

            return new
            {
                IsSupported = isSupported,//当前用户是否顶过
                SupportOpposeUrl = supportOpposeUrl, //顶或赞的请求url
                SupporterIds = MobileViewModelAdapter.GetUserViewModel(supporterIds), //顶的用户
            };
        }

        public void DeleteUselessData()
        {
            // Both tables identify their object by ObjectId plus TenantTypeId, so the same column
            // names are passed for each.
            tenantTypeService.DeleteUselessData("Attitude", "ObjectId", "TenantTypeId");
            tenantTypeService.DeleteUselessData("AttitudeRecord", "ObjectId", "TenantTypeId");
        }

        public void DeleteUserData(long userId)
        {
            // Only the user's vote records are removed; the Attitude tallies are left as they are.
            attitudeRecordRepository.DeleteUserData(userId);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
        }
    }
}
