/*
 * Extension methods on PointItemKeys that name the point items for creating, editing and deleting
 * a wiki. Each returns a fixed key string and never reads its receiver, so a null PointItemKeys
 * works too.
 */
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Wikies
{
    /// <summary>
    /// 百科的积分项目Key。
    /// </summary>
    public static class PointItemKeysExtensions
    {
        /// <summary>
        /// 创建百科
        /// </summary>
        public static string CreateWiki(this PointItemKeys pointItemKeys)
        {
            return "CreateWiki";
        }

        /// <summary>
        /// 编辑百科
        /// </summary>
        public static string EditWiki(this PointItemKeys pointItemKeys)
        {
            return "EditWiki";
        }

        /// <summary>
        /// 删除百科
        /// </summary>
        public static string DeleteWiki(this PointItemKeys pointItemKeys)
        {
            return "DeleteWiki";
        }
    }
}
