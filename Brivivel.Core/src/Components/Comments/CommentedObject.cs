using System.Web;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 表示一个被评论的对象
    /// </summary>
    public class CommentedObject
    {
        /// <summary>
        /// 显示被评论的目标对象的链接
        /// </summary>
        public string DetailUrl { get; set; }
        /// <summary>
        /// 被评论的目标对象的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 被评论的目标对象的拥有者Id
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 被评论的目标对象的拥有者名称
        /// </summary>
        public string Author { get; set; }
    }
}
