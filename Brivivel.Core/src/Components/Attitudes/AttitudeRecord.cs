/*
 * Stores one user's vote on one object of a tenant type, with true for support. AttitudeService
 * uses its presence to tell a first vote from a repeat.
 */
using System;
using Brivivel.Caching;
using Brivivel.Core.Data;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Attitudes
{
	[Serializable]
	[TableName("AttitudeRecord")]
	[PrimaryKey("Id", autoIncrement = true)]
	[CacheSetting(isEnabled: true)]
	public class AttitudeRecord : IEntity
	{
        public long Id { get; protected set; }

		object IEntity.EntityId
		{
			get { return Id; }
		}

		public long UserId { get; set; }

		public long ObjectId { get; set; }

		public string TenantTypeId { get; set; }

		public bool IsSupport { get; set; }
	}
}
