/*
 * Serializable, cached record of one user's membership under an owner and tenant type, with
 * leader, manager and spectator flags and a join date. Cache areas are keyed by UserId, and the Id
 * is auto-incremented by the database.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Users
{
    [Serializable]
	[TableName("UserInTeam")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "UserId")]
    public class UserInTeam : IEntity
    {

        public long Id { set; get; }

        public long UserId { set; get; }

        public long OwnerId { set; get; }

        public string TenantTypeId { set; get; }

        //是否是团队创建者
        public bool IsLeader { set; get; }

        //是否是团队管理员
        public bool IsManager { set; get; }

        //是否是团队观察者
        public bool IsSpectator { set; get; }

        //加入时间
        public DateTime? JoinDate { set; get; }


        /// <summary>
        /// MemberwiseClone copies fields shallowly; every field here is a value type or an
        /// immutable string, so the copy can be changed without affecting the original.
        /// </summary>
        public UserInTeam Clone()
        {
            return MemberwiseClone() as UserInTeam;
        }

        #region IEntity 成员

        /// <summary>
        /// Ignore keeps the computed EntityId out of the table mapping.
        /// </summary>
        [Ignore]
        public object EntityId
        {
            get { return Id; }
        }

        #endregion
    }

}
