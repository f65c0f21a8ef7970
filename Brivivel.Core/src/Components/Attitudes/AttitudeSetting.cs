/*
 * Per-tenant-type voting rules read by AttitudeService. Mode picks unidirectional or
 * bidirectional. AllowReverse lets a repeat vote withdraw or flip; otherwise repeat votes change
 * nothing.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Attitudes
{
	[Serializable]
    [TableName("AttitudeSetting")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(isEnabled: true)]
	public class AttitudeSetting:IEntity
	{
        public long Id { get; protected set; }

		object IEntity.EntityId
		{
			get { return Id; }
		}

		public string TenantTypeId { get; set; }

		public AttitudeMode Mode { get; set; }

		public AttitudeStyle Style { get; set; }

		public bool AllowReverse { get; set; }

	}
}
