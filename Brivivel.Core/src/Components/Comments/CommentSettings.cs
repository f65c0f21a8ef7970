/*
 * A cached settings entity whose key is its own full type name, so one stored instance exists per
 * type.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 评论设置，由 ISettingsManager&lt;CommentSettings&gt; 读取和保存。
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    public class CommentSettings : IEntity
    {
        object IEntity.EntityId
        {
            get { return typeof(CommentSettings).FullName; }
        }
    }
}
