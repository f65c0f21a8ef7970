using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Discussions
{
    /// <summary>
    /// 讨论组租户数据提供者。
    /// </summary>
    public class DiscussionTenantProvider: ITenantProvider
    {
        /// <summary>
        /// 获取或设置讨论组服务对象。
        /// </summary>
        public DiscussionService discussionService { get; set; }

        /// <summary>
        /// 获取租户类型ID。
        /// </summary>
        public string TenantTypeId
        {
            // Tenant code looks discussions up under this ID; it must match
            // DiscussionService.TenantTypeId.
            get { return TenantTypeIds.Instance().Discussion(); }
        }

        /// <summary>
        /// 获取租户类型名称。
        /// </summary>
        public string TenantTypeName
        {
            get { return "讨论组"; }
        }

        /// <summary>
        /// 获取租户表名称。
        /// </summary>
        public string TenantTableName
        {
            // Table and key column names must match the TableName and PrimaryKey attributes on
            // Discussion.
            get { return "Discussion"; }
        }

        /// <summary>
        /// 获取租户表ID。
        /// </summary>
        public string TenantTableId
        {
            get { return "Id"; }
        }

        /// <summary>
        /// 获取租户名称。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public string TenantName(long objectId)
        {
            // The name is read from the service, so a missing discussion makes this throw rather
            // than return an empty name.
            Discussion discussion = discussionService.Get(objectId);
            return discussion.Name;
        }

        /// <summary>
        /// 获取租户连接：该url不带域名。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public string TenantUrl(long objectId)
        {
            // Unlike the comment provider, this provider returns null for the link and logo, so
            // callers must handle null here.
            return null;
        }

        /// <summary>
        /// 获取租户Logo
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns>Logo地址。</returns>
        public string TenantLogo(long objectId)
        {
            return null;
        }

        #region TenantPageSettingManager
        /// <summary>
        /// 获取当前租户数据打开出页面方式。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public PageTarget PageTarget(long objectId)
        {
            // No special page target or width is set for discussion data.
            return TenantTypes.PageTarget.None;
        }

        /// <summary>
        /// 获取当前租户数据打开出方式下页面尺寸。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public int PageWidth(long objectId)
        {
            return 0;
        }
        #endregion
    }
}
