using System.Collections.Generic;
using Brivivel.Core.Components.Activities;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Activities.Repositories
{
    /// <summary>活动动态 仓储接口</summary>
    public interface IActivityRepository : IRepository<Activity>
    {
        /// <summary>插入用户收件箱中的活动动态</summary>
        /// <param name="activityId">活动动态Id</param>
        /// <param name="receivers">接收者Id集</param>
        void InsertInUserBoxs(long activityId, IEnumerable<long> receivers);

        /// <summary>删除</summary>
        /// <param name="sourceId">动态Id</param>
        /// <param name="sourceTenantTypeId">动态租户类型</param>
        void Delete(long sourceId, string sourceTenantTypeId);

        /// <summary>将活动动态从收件箱中移出</summary>
        /// <param name="userId">用户Id</param>
        /// <param name="ownerId">拥有者Id</param>
        /// <param name="ownerType">拥有者类型</param>
        void RemoveActivityInUserInbox(long userId, long ownerId, string ownerType);

        /// <summary>删除无用的数据</summary>
        void DeleteUselessData();

        /// <summary>删除用户相关数据</summary>
        /// <param name="userId">用户Id</param>
        void DeleteUserData(long userId);

        /// <summary>根据来源获取活动动态</summary>
        /// <param name="sourceId">动态Id</param>
        /// <param name="sourceTenantTypeId">动态租户类型</param>
        /// <param name="ownerId">拥有者Id</param>
        /// <param name="ownerType">拥有者类型</param>
        /// <param name="activityItemKey">动态类型</param>
        Activity GetBySource(long sourceId, string sourceTenantTypeId, long ownerId, string ownerType, string activityItemKey);

        /// <summary>根据引用获取活动动态</summary>
        /// <param name="referenceId">互换Id</param>
        /// <param name="referenceTenantTypeId">互换租户类型</param>
        Activity GetByReference(long referenceId, string referenceTenantTypeId);

        /// <summary>获取用户的活动动态(界面上使用)</summary>
        /// <param name="userId">用户Id</param>
        /// <param name="visitorId">访问者Id</param>
        /// <param name="activityItemKey">动态类型</param>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="pageIndex">页索引</param>
        PagingDataSet<Activity> GetUserTenantTypeActivities(long userId, long visitorId, string activityItemKey, int pageSize, int pageIndex);

        /// <summary>获取所有者的新活动动态</summary>
        /// <param name="ownerId">所有者Id</param>
        /// <param name="ownerTenantTypeId">所有者租户类型</param>
        /// <param name="activityTenantTypeId">动态租户类型</param>
        /// <param name="activityItemKey">动态类型</param>
        /// <param name="lastActivityId">终止活动动态Id</param>
        /// <returns>所有活动动态</returns>
        IEnumerable<Activity> GetNewActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, long lastActivityId);

        /// <summary>获取所有者的活动动态(界面上使用)</summary>
        /// <param name="ownerId">所有者Id</param>
        /// <param name="ownerTenantTypeId">所有者租户类型</param>
        /// <param name="activityTenantTypeId">动态租户类型</param>
        /// <param name="activityItemKey">动态类型</param>
        /// <param name="pageSize">页尺寸</param>
        /// <param name="pageIndex">页索引</param>
        PagingDataSet<Activity> GetOwnerActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, int pageSize, int pageIndex);

        /// <summary>获取接收者Id集</summary>
        /// <param name="activityId">活动动态Id</param>
        /// <returns>接收者Id集</returns>
        IEnumerable<long> GetReceiverIds(long activityId);
    }
}
