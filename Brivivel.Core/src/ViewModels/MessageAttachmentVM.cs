using Brivivel.Core.Components.Attachments;

namespace Brivivel.Core.ViewModels
{
    /// <summary>消息 附加模型类</summary>
    public class MessageAttachmentVM
    {
        /// <summary>媒体类型</summary>
        public MediaType MediaType { get; set; }

        /// <summary>媒体地址</summary>
        public string MediaUrl { get; set; }

        /// <summary>缩略图地址</summary>
        public string ThumbnailUrl { get; set; }
    }
}
