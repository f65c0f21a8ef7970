/*
 * Delete-operation event arguments that carry the acting operator's id together with the ids of
 * members listed as outdated.
 */
using Brivivel.Events;
using System.Collections.Generic;

namespace Brivivel.Projects.EventModules
{
	public class ProjectDeleteEventArgs : CommonEventArgs
	{
		public ProjectDeleteEventArgs(IEnumerable<long> outdatedMemberIds, long operatorId)
			: base(Brivivel.Events.EventOperationType.Instance().Delete(), operatorId)
		{
			OutdatedMemberIds = outdatedMemberIds;
		}

		public IEnumerable<long> OutdatedMemberIds { get; private set; }
	}
}
