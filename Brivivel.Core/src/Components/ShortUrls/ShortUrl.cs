/*
 * Maps one row of the ShortUrl table. The row is keyed by its alias, which is not
 * auto-incremented, so Alias must be set before insert. The entity id the row reports is that same
 * alias.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.ShortUrls
{
    /// <summary>
    /// 短网址：别名（Alias）与原网址的对应。
    /// </summary>
    [Serializable]
    [TableName("ShortUrl")]
    [PrimaryKey("Alias", autoIncrement = false)]
    [CacheSetting(true)]
    public class ShortUrl : IEntity
    {
        /// <summary>
        /// 别名
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// 原网址
        /// </summary>
        public string Url { get; set; }

        public DateTime DateCreated { get; set; }

        object IEntity.EntityId
        {
            get { return Alias; }
        }
    }
}
