/*
 * Flattens a MessageSession into a view model and turns the last-message date into a millisecond
 * count. LastMessageContent is computed on every read. It first checks team membership for owners
 * that are not users. It then summarizes the last message as its resolved body, or as labels for
 * its attachment kinds.
 */
using System;
using System.Collections.Generic;
using System.Web.Helpers;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.ViewModels
{
    public class MessageSessionVM
    {
        public MessageSessionVM(MessageSession session)
        {
            this.Id = session.Id;
            this.UserId = session.UserId;
            this.OwnerId = session.OwnerId;
            this.OwnerType = session.OwnerType;
            this.LastMessageId = session.LastMessageId;
            // Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds counted from
            // DateTime's zero point, not from the Unix epoch. For example, one second is
            // 10,000,000 ticks, or 1000.
            this.LastMessageDate = session.LastMessageDate.Ticks / (1000 * 10);
            // InTeam is set true here. LastReadMessageId, UnReadMessageCount, Name and Logo are
            // left for the caller.
            this.InTeam = true;
        }
        public long Id { get; set; }

        public long UserId { get; set; }

        public long OwnerId { get; set; }
		public string OwnerType { get; set; }
        /// <summary>
        /// 最后一条消息Id
        /// </summary>		
        public long LastMessageId { get; set; }
        /// <summary>
        /// 最后一条消息
        /// </summary>
        public string LastMessageContent
        {
            get
            {
                var userService = Brivivel.Environment.DIContainer.Resolve<UserService>();
                var currentUser = UserContext.CurrentUser;

                // For any owner type other than a user, a current user who is no longer a team
                // member gets a removal notice naming the owner type instead of the message.
                if (OwnerType != TenantTypeIds.Instance().User() && !userService.IsTeamMember(currentUser.UserId, OwnerId))
                {
                    var typeService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.TenantTypes.TenantTypeService>();

                    return string.Format("您已被移出该{0}", typeService.GetTenantTypeName(OwnerType));
                }

                string result = string.Empty;
                if (LastMessageId > 0)
                {
                    var messageService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Messaging.MessageService>();
                    var message = messageService.GetMessage(LastMessageId);
                    // Text wins: attachment labels are used only when the body is empty.
                    if (!string.IsNullOrEmpty(message.Body))
                    {
                        result = Brivivel.Core.MobileUtility.ResolveMessageBody(message.Body);
                    }
                    else if (!string.IsNullOrEmpty(message.Attachments))
                    {

                        // Only the keys of the decoded map matter; the id lists are ignored.
                        var attachments = Json.Decode<Dictionary<string, IEnumerable<long>>>(message.Attachments);
                        if (attachments.ContainsKey("image"))
                        {
                            // A single leading space goes before the first label only, so an image
                            // plus a file gives " [图片][文件]".
                            if (string.IsNullOrEmpty(result)) { result += " "; }
                            result += "[图片]";
                        }
                        if (attachments.ContainsKey("audio"))
                        {
                            if (string.IsNullOrEmpty(result)) { result += " "; }
                            result += "[语音]";
                        }
                        if (attachments.ContainsKey("video"))
                        {
                            if (string.IsNullOrEmpty(result)) { result += " "; }
                            result += "[视频]";
                        }
                        if (attachments.ContainsKey("file"))
                        {
                            if (string.IsNullOrEmpty(result)) { result += " "; }
                            result += "[文件]";
                        }
                    }
                }
                // Empty when LastMessageId is 0 or the message has neither a body nor attachments.
                return result;
            }
        }
        /// <summary>
        /// 最后一条消息日期
        /// </summary>
        public long LastMessageDate { get; set; }
        /// <summary>
        /// 最后一条阅读过消息Id
        /// </summary>
        public long LastReadMessageId { get; set; }

        public long UnReadMessageCount { get; set; }


        public string Name { get; set; }

        public string Logo { get; set; }

        public bool InTeam { get; set; }
    }
}
