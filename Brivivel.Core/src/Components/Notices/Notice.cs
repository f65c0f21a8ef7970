using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Notices
{
    /// <summary>
    /// A notice to one user, shown in the message center until the user handles it; cached by
    /// receiving user.
    /// </summary>
    [Serializable]
    [CacheSetting(true, PropertyNamesOfArea = "ToUserId")]
    [TableName("Notice")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class Notice : IEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// 发送人，0表示系统
        /// </summary>
        public long FromUserId { get; set; }

        /// <summary>
        /// 接收人
        /// </summary>
        public long ToUserId { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// 通知内容（HTML）
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 查看链接
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 查看页面的宽度
        /// </summary>
        public int PageWidth { get; set; }

        /// <summary>
        /// 相关对象Id
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// 相关对象的租户类型
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 是否已处理
        /// </summary>
        public bool IsHandled { get; set; }

        public DateTime DateCreated { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
