/*
 * One row linking an advertisement's Id to a position's string id.
 * AdvertisingRepository.SetPositions deletes these rows and writes them again, and Delete removes
 * them for a deleted ad.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Advertisements
{
    /// <summary>
    /// 广告与广告位的对应。
    /// </summary>
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true)]
    [TableName("AdvertisingsInPositions")]
    public class AdvertisingInPosition : IEntity
    {
        public long Id { get; set; }

        public long AdvertisingId { get; set; }

        /// <summary>
        /// String key of the position, the same value that GetPosition and
        /// GetAdvertisingsByPositionId take.
        /// </summary>
        public string PositionId { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
