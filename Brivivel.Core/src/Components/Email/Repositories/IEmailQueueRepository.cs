/*
 * Adds Dequeue, capped by maxNumber, to the generic EmailQueueItem repository.
 */
using System.Collections.Generic;

using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Email.Repositories
{
	public interface IEmailQueueRepository : IRepository<EmailQueueItem>
	{
		IEnumerable<EmailQueueItem> Dequeue(int maxNumber);
	}
}
