using Brivivel.Core.Components.Organizations;

namespace Brivivel.Core.ViewModels
{
    /// <summary>
    /// 组织树数据转换类
    /// </summary>
    public class OrganizationTreeDTO
    {
        /// <summary>
        /// 组织Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 父级Id
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 标题---职位
        /// </summary>
        public string Title { get; set; }
    }
}
