/*
 * Payload that AttitudeService raises after a vote change. AttitudePointEventModule uses it to
 * adjust the owner's points according to the operation type.
 */
using Brivivel.Events;

namespace Brivivel.Core.Components.Attitudes
{
	public class AttitudeEventArgs : CommonEventArgs
	{
		public AttitudeEventArgs(long ownerId, long userId, string eventOperationType)
			: base(eventOperationType)
		{
			OwnerId = ownerId;
			UserId = userId;
		}
		/// <summary>
		/// 顶赞用户
		/// </summary>
		public long UserId { get; set; }
		/// <summary>
		/// 被顶赞的对象的拥有者
		/// </summary>
		public long OwnerId { get; set; }
	}
}
