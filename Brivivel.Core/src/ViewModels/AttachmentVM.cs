/*
 * Edit model for an attachment's name, summary and tags, with a remote check that the name is
 * unused. AsAttachment turns it back into an Attachment: it loads the stored one when Id is set,
 * then stamps the current user and UTC time. AsEditModel builds the model from an Attachment.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Users;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    /// <summary>
    /// 附件编辑VM
    /// </summary>
    public class AttachmentVM
    {
        /// <summary>
        /// Id 0 means a new attachment. Id is also posted to the remote ValidateFileName check
        /// through AdditionalFields.
        /// </summary>
        public long Id { set; get; }

        /// <summary>
        /// 文件名
        /// </summary>
        [Required(ErrorMessage = "请输入文档名")]
        [Display(Name = "文档名")]
        [Remote("ValidateFileName", "Attachment", ErrorMessage = "已有相同的名称，请选择其它的名称", AdditionalFields = "Id")]
        [StringLength(200, ErrorMessage = "最多只能输入200字")]
        public string Name { get; set; }

        /// <summary>
        /// 文件摘要
        /// </summary>
        [StringLength(500, ErrorMessage = "最多只能输入500字")]
        [Display(Name = "描述")]
        public string Summary { get; set; }

        /// <summary>
        /// 文件标签
        /// </summary>
        [Display(Name = "标签")]
        public IEnumerable<string> Tags { get; set; }

        /// <summary>
        /// AsAttachment does not read these two values; it sets its own modifier and time.
        /// </summary>
        public long UserModified { get; set; }
        public DateTime DateModified { get; set; }

        /// <summary>
        /// 转换成附件
        /// </summary>
        public Attachment AsAttachment()
        {
            Attachment attachment = new Attachment();

            // Loading the stored attachment keeps the fields this model does not carry.
            if (Id > 0)
            {
                var attachmentService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Attachments.AttachmentService>();
                attachment = attachmentService.Get(Id);
            }

            attachment.Name = Name;
            attachment.Summary = Summary;
            attachment.DateModified = DateTime.UtcNow;
            attachment.UserModified = UserContext.CurrentUser.UserId;

            return attachment;
        }
    }

    public static class AttachmentVMExtensions
    {
        /// <summary>
        /// 位附件编辑Model
        /// </summary>
        public static AttachmentVM AsEditModel(this Attachment attachment)
        {
            // Tags and the two modification fields stay at their defaults.
            return new AttachmentVM { Id = attachment.Id, Name = attachment.Name, Summary = attachment.Summary };
        }
    }
}
