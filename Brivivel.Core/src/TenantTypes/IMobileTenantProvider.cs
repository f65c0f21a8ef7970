namespace Brivivel.Core.TenantTypes
{
    /// <summary>
    /// 这是关于移动端的租户扩展接口，只需要实现相应方法就可以得到移动端页面地址
    /// 例如：微应用在PC端是没有文档介绍页的，但是在app中，需要在微应用中嵌入介绍页面
    /// 那么，这时就需要用到此方法了
    /// </summary>
    public interface IMobileTenantProvider : ITenantProvider
    {
        /// <summary>
        /// 根据关于租户类型的移动端页面地址
        /// </summary>
        /// <param name="tenantId">租户类型对象的Id</param>
        /// <returns>该租户类型的移动端地址</returns>
        string MobileTenantUrl(long tenantId);
    }
}
