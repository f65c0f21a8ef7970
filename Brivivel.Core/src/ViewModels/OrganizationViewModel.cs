/*
 * Holds the validated form fields for creating or editing an organization, and the node shape a
 * zTree view uses when it lists organizations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Brivivel.Core.ViewModels
{
    /// <summary>组织编辑模型</summary>
    public class OrganizationVM
    {
        /// <summary>部门Id</summary>
        [DisplayName("组织Id")]
        public long Id { get; set; }

        /// <summary>上级编号</summary>
        public long ParentOrganizationId { get; set; }

        /// <summary>部门名称</summary>
        [Required(ErrorMessage="请填写部门名称")]
        [StringLength(64, ErrorMessage = "最长只能输入64个字符")]
        [DisplayName("部门名称")]
        public string Name { get; set; }

        /// <summary>负责人</summary>
        [DisplayName("负责人")]
        public long? UserInCharge_UserId { get; set; }

        /// <summary>部门Logo，头像图片Id</summary>
        [DisplayName("部门Logo")]
        public long? Logo { get; set; }

        /// <summary>描述</summary>
        [StringLength(200, ErrorMessage = "最长只能输入255个字符")]
        [DisplayName("部门简介")]
        public string Description { get; set; }

        /// <summary>是否公开</summary>
        [Required(ErrorMessage = "请选择是否公开")]
        [DisplayName("是否公开")]
        public bool IsPublic { get; set; }
    }

    /// <summary>
    /// A node for zTree. The lowercase names must stay as they are, because zTree reads node fields
    /// such as id, pId, name, open, isParent, iconSkin, url and target by these exact keys.
    /// </summary>
    public class OrganizationZTreeVM
    {

        /// <summary>
        /// id and pId are strings; each node's pId holds its parent's id, and this link is how a
        /// flat list of nodes forms the tree.
        /// </summary>
        public string id { get; set; }

        public string pId { get; set; }

        public string name { get; set; }

        public bool open { get; set; }

        /// <summary>
        /// isParent makes zTree draw the node as expandable even before any child nodes are loaded.
        /// </summary>
        public bool isParent { get; set; }

        public string iconSkin { get; set; }

        public string url { get; set; }

        public string logo { get; set; }

        public string target { get; set; }

        /// <summary>是否可以用鼠标左键点击，如果不是，则node为灰色</summary>
        public bool clickable { get; set; }

        /// <summary>
        /// 允许右键点击，比如在zTree中，是否所有节点使用右键菜单，如果不是，则对应节点右键菜单无效，且不出现对应提示 rightMenu
        /// </summary>
        public bool rightClickable { get; set; }
    }
}
