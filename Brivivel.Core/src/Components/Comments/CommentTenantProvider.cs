using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 评论租户数据提供程序。
    /// </summary>
    public class CommentTenantProvider :  ITenantProvider
    {
        /// <summary>
        /// 获取租户类型ID。
        /// </summary>
        public string TenantTypeId
        {
            // This ID must stay equal to the Comment extension value so that comment data and this
            // provider resolve to the same tenant type.
            get { return TenantTypeIds.Instance().Comment(); }
        }

        /// <summary>
        /// 获取租户类型名称。
        /// </summary>
        public string TenantTypeName
        {
            get { return "评论"; }
        }

        /// <summary>
        /// 获取租户表名称。
        /// </summary>
        public string TenantTableName
        {
            // The table name and key column tell generic tenant code where comment rows live;
            // renaming the table requires changing this.
            get { return "Comment"; }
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
            // Comments have no name, link or logo of their own, so callers receive an empty string
            // rather than null.
            return string.Empty;
        }

        /// <summary>
        /// 获取租户连接：该url不带域名。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public string TenantUrl(long objectId)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取租户Logo
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns>Logo地址。</returns>
        public string TenantLogo(long objectId)
        {
            return string.Empty;
        }

        #region TenantPageSettingManager
        /// <summary>
        /// 获取当前租户数据打开出页面方式。
        /// </summary>
        /// <param name="objectId">租户Id。</param>
        /// <returns></returns>
        public PageTarget PageTarget(long objectId)
        {
            // PageTarget.None with a width of zero means no special page settings apply to comment
            // data.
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
