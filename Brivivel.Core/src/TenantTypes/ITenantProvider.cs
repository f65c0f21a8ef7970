namespace Brivivel.Core.TenantTypes
{
    /// <summary>
    /// Describes a tenant type and resolves display data for one object of that type.
    /// </summary>
    public interface ITenantProvider
    {
        /// <summary>
        /// Other data, such as tag references and teams, keys by this id string.
        /// </summary>
        string TenantTypeId { get; }

        string TenantTypeName { get; }

        /// <summary>
        /// TenantTableName and TenantTableId name where objects of this tenant type are stored.
        /// </summary>
        string TenantTableName { get; }

        string TenantTableId { get; }

        /// <summary>
        /// 根据租户Id获取租户名称
        /// </summary>
        /// <param name="objectId">租户对象的Id</param>
        /// <returns>租户对象的名称</returns>
        string TenantName(long objectId);

        /// <summary>
        /// 根据租户Id获取租户地址
        /// </summary>
        /// <param name="objectId">租户对象的Id</param>
        /// <returns>租户的地址</returns>
        string TenantUrl(long objectId);

        /// <summary>
        /// 根据租户Id获取租户Logo地址
        /// </summary>
        /// <param name="objectId">租户对象的Id</param>
        /// <returns>租户的Logo</returns>
        string TenantLogo(long objectId);

        /// <summary>
        /// 根据租户Id获取租户打开方式
        /// </summary>
        /// <param name="objectId">租户对象的Id</param>
        /// <returns>租户的打开方式</returns>
        PageTarget PageTarget(long objectId);

        /// <summary>
        /// 根据租户Id获取租户页面宽度
        /// </summary>
        /// <param name="objectId">租户对象的Id</param>
        /// <returns>租户的页面宽度</returns>
        int PageWidth(long objectId);
    }
}
