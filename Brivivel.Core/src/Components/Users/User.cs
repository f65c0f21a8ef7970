using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Users
{
    /// <summary>
    /// 表示门户用户
    /// </summary>
    [TableName("Users")]
    [PrimaryKey("UserId", autoIncrement = false)]
	[CacheSetting(true)]
    [Serializable]
    public class User : IEntity
    {
        /// <summary>
        /// The primary key is declared without auto-increment, so UserId must be set before the row
        /// is inserted. New users start unbanned.
        /// </summary>
        public User()
        {
			IsBanned = false;
			// Stored in UTC, not server local time, so convert before display.
			DateCreated = DateTime.UtcNow;
        }
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { set; get; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { set; get; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password { set; get; }
        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { set; get; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile { set; get; }
        /// <summary>
        /// 真实姓名
        /// </summary>
        public string TrueName { set; get; }
        /// <summary>
        /// 系统昵称
        /// </summary>
        public string NickName { set; get; }
        /// <summary>
        /// 是否被限制登录
        /// </summary>
        public bool IsBanned { set; get; }
        /// <summary>
        /// 是否已经上传头像
        /// </summary>
        public bool HasAvatar { set; get; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string ExtNumber { set; get; }
        /// <summary>
        /// 职位Id
        /// </summary>
        public long? PositionId { set; get; }
        /// <summary>
        /// 性别
        /// </summary>
        public bool? Gender { set; get; }
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? Birthday { set; get; }
        /// <summary>
        /// 家乡
        /// </summary>
		public string Home { set; get; }
        /// <summary>
        /// 学校
        /// </summary>
		public string School { set; get; }
        /// <summary>
        /// QQ
        /// </summary>
		public string QQ { set; get; }
        /// <summary>
        /// 自我介绍
        /// </summary>
        public string Introduction { set; get; }

        /// <summary>
        /// 特色图片Id
        /// </summary>
		public long FeaturedImageId { set; get; }
        /// <summary>
        /// 名片完整度
        /// </summary>
		public int Integrity { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime DateCreated { set; get; }

        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime? JoinDate { set; get; }


        #region IEntity 成员

        object IEntity.EntityId
        {
            // Explicit implementation keeps EntityId off the public surface. The entity key is
            // UserId.
            get { return UserId; }
        }

        #endregion
    }

}
