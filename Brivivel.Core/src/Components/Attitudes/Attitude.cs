/*
 * Holds the shared tally for one object of one tenant type: support and oppose counts plus a net
 * Result. AttitudeService reads it and changes it only through AttitudeRepository's increment and
 * decrement statements.
 */
using System;
using Brivivel.Caching;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Attitudes
{
	[Serializable]
	[TableName("Attitude")]
	[PrimaryKey("Id", autoIncrement = true)]
	[CacheSetting(isEnabled: true)]
	public class Attitude:IEntity
	{
        public long Id { get; protected set; }

		object IEntity.EntityId
		{
			get { return Id; }
		}

		public long ObjectId { get; set; }

		public string TenantTypeId { get; set; }

		public int SupportCount { get; set; }

		public int OpposeCount { get; set; }

		/// <summary>
		/// Starts at +1 or -1, and every repository update moves it with the counts, so it equals
		/// SupportCount minus OpposeCount.
		/// </summary>
		public int Result { get; set; }
	}
}
