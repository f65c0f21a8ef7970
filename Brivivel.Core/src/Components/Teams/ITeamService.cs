namespace Brivivel.Core.Components.Teams
{
    /// <summary>
    /// Team access for one tenant type, exposed through TenantTypeId.
    /// </summary>
    public interface ITeamService
    {
        /// <summary>
        /// 项目租户类型ID
        /// </summary>
        string TenantTypeId { get; }

        /// <summary>
        /// 根据项目ID获取项目信息
        /// </summary>
        /// <param name="teamId">项目ID</param>
        /// <returns>项目对象</returns>
        Team Get(long teamId);
    }
}
