/*
 * Message view model. The message constructor copies the id, the sender and the resolved body, and
 * converts the creation date to milliseconds as MessageSessionVM does.
 */
using System.Collections.Generic;
using System.Web;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Users;

namespace Brivivel.Core.ViewModels
{
    public class MessageVM
    {
        public MessageVM()
        {
        }

        public MessageVM(Message message)
        {
            this.MessageId = message.Id;
            this.SenderId = message.UserId;
            // Ticks divided by 10000 gives milliseconds from DateTime's zero point.
            this.DateCreated = message.DateCreated.Ticks / (1000 * 10);
            this.Message = MobileUtility.ResolveMessageBody(message.Body);
        }
        public long MessageId { get; set; }

        /// <summary>
        /// Neither constructor sets SessionId or Attachments.
        /// </summary>
        public long SessionId { get; set; }


        public long SenderId { get; set; }

        public string Message { get; set; }

        public List<MessageAttachmentVM> Attachments { get; set; }

        public long DateCreated { get; set; }
    }
}
