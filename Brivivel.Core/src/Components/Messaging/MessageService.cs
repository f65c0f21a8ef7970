using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Helpers;
using Brivivel.Core.Communication;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Messaging.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Environment;
using Brivivel.Events;

namespace Brivivel.Core.Components.Messaging
{
    /// <summary>
    /// 消息业务逻辑：会话、会话成员（UserInSession，记录各自读到的最后一条消息）与消息。
    /// </summary>
    public class MessageService
    {
        private IMessageRepository messageRepository = new MessageRepository();
        private IMessageSessionRepository messageSessionRepository = new MessageSessionRepository();
        private IUserInSessionRepository userInSessionRepository = new UserInSessionRepository();
        private IRepository<MessageInSession> messageInSessionRepository = new Repository<MessageInSession>();

        #region 会话

        /// <summary>
        /// 创建会话，并把创建人（两人会话时还有对方）加入会话
        /// </summary>
        public void CreateSession(MessageSession session)
        {
            // A date set by the caller is kept; only the unset default is replaced with the
            // current UTC time.
            if (session.LastMessageDate == default(DateTime))
            {
                session.LastMessageDate = DateTime.UtcNow;
            }
            messageSessionRepository.Insert(session);
            // Members start with LastReadMessageId 0, so later messages from others count as
            // unread until ReadSession runs.
            foreach (long userId in GetSessionUserIds(session))
            {
                AddUserInSession(userId, session.Id, 0);
            }
        }

        /// <summary>
        /// 删除会话及其消息与成员
        /// </summary>
        public void DeleteSession(long sessionId)
        {
            // Materialised first, so rows are deleted from a fixed list rather than while the
            // query is being read.
            foreach (var userInSession in userInSessionRepository.GetsBySessionId(sessionId).ToList())
            {
                userInSessionRepository.Delete(userInSession);
            }
            messageSessionRepository.Delete(sessionId);
        }

        /// <summary>
        /// 从用户的会话列表中移除会话；会话有新消息时再回到列表
        /// </summary>
        public void DeleteUserSession(long userId, long sessionId)
        {
            // Only the membership row is removed; SendMessage adds it back for recipients, which
            // is how the session returns to the list.
            var userInSession = userInSessionRepository.Get(userId, sessionId);
            if (userInSession != null)
            {
                userInSessionRepository.Delete(userInSession);
            }
        }

        /// <summary>
        /// 从用户的会话列表中移除所有会话
        /// </summary>
        public void DeleteUserSession(long userId)
        {
            foreach (var userInSession in userInSessionRepository.GetsByUserId(userId).ToList())
            {
                userInSessionRepository.Delete(userInSession);
            }
        }

        public MessageSession GetSession(long sessionId)
        {
            return messageSessionRepository.Get(sessionId);
        }

        /// <summary>
        /// 获取拥有者（如团队）的会话
        /// </summary>
        public MessageSession GetSession(long ownerId, string ownerType)
        {
            return messageSessionRepository.Get(ownerId, ownerType);
        }

        /// <summary>
        /// 获取两个用户之间的会话
        /// </summary>
        public MessageSession GetSession(long userId1, long userId2)
        {
            return messageSessionRepository.Get(userId1, userId2);
        }

        /// <summary>
        /// 获取用户的会话（按最后消息时间倒序）
        /// </summary>
        public PagingDataSet<MessageSession> GetUserSessions(long userId, int pageSize, int pageIndex)
        {
            return messageSessionRepository.GetUserSessions(userId, pageSize, pageIndex);
        }

        public UserInSession GetUserInSession(long userId, long sessionId)
        {
            return userInSessionRepository.Get(userId, sessionId);
        }

        /// <summary>
        /// 把会话标记为用户已读到最后一条消息
        /// </summary>
        public void ReadSession(long userId, long sessionId)
        {
            var session = messageSessionRepository.Get(sessionId);
            if (session == null)
            {
                return;
            }
            var userInSession = userInSessionRepository.Get(userId, sessionId);
            if (userInSession == null)
            {
                // A user with no membership row is added back as having read up to the current
                // last message.
                AddUserInSession(userId, sessionId, session.LastMessageId);
            }
            else if (userInSession.LastReadMessageId < session.LastMessageId)
            {
                // The read position only moves forward, so an older LastMessageId never lowers it.
                userInSession.LastReadMessageId = session.LastMessageId;
                userInSessionRepository.Update(userInSession);
            }
        }

        #endregion

        #region 消息

        /// <summary>
        /// 向会话发送消息：保存消息，更新会话的最后消息，把接收人带回会话，发送人读到这条消息
        /// </summary>
        public void SendMessage(long sessionId, Message message)
        {
            var session = messageSessionRepository.Get(sessionId);
            if (session == null)
            {
                return;
            }
            if (message.DateCreated == default(DateTime))
            {
                message.DateCreated = DateTime.UtcNow;
            }
            // Captured before the insert: recipients added back below are marked read up to the
            // previous message, so the new one shows as unread.
            long previousMessageId = session.LastMessageId;
            messageRepository.Insert(message);

            // The link row and the session update use message.Id, so they have to come after the
            // insert.
            var messageInSession = new MessageInSession { SessionId = sessionId, MessageId = message.Id };
            messageInSessionRepository.Insert(messageInSession);

            session.LastMessageId = message.Id;
            session.LastMessageDate = message.DateCreated;
            messageSessionRepository.Update(session);

            foreach (long userId in GetSessionUserIds(session))
            {
                // The sender is skipped here and marked as read by ReadSession below.
                if (userId == message.UserId)
                {
                    continue;
                }
                // Only missing members are added; existing rows keep their read position.
                if (userInSessionRepository.Get(userId, sessionId) == null)
                {
                    AddUserInSession(userId, sessionId, previousMessageId);
                }
            }
            // Runs after the session update, so the sender's read position reaches the new
            // message.
            ReadSession(message.UserId, sessionId);

            EventBus<MessageInSession>.Instance().OnAfter(messageInSession, new CommonEventArgs(EventOperationType.Instance().Create(), message.UserId));
            // The push to clients comes last, after every row has been stored.
            CommunicationClient.SendChatMessage(GetMessageViewModel(sessionId, message));
        }

        public Message GetMessage(long messageId)
        {
            return messageRepository.Get(messageId);
        }

        /// <summary>
        /// 获取用户在会话中的未读消息（他人发送、Id大于用户已读的最后一条）
        /// </summary>
        public IEnumerable<Message> GetUnReadMessages(long userId, long sessionId)
        {
            return messageRepository.GetUnReadMessages(userId, sessionId);
        }

        /// <summary>
        /// 获取用户在会话中的未读消息数
        /// </summary>
        public int GetUnReadMessageCount(long userId, long sessionId)
        {
            return messageRepository.GetUnReadMessageCount(userId, sessionId);
        }

        /// <summary>
        /// 获取用户在全部会话中的未读消息数
        /// </summary>
        public int GetUnReadMessageCount(long userId)
        {
            return messageRepository.GetUnReadMessageCount(userId);
        }

        /// <summary>
        /// 消息的视图模型，附件按 Attachments 中的类型与Id列出
        /// </summary>
        public MessageVM GetMessageViewModel(long sessionId, Message message)
        {
            var messageVM = new MessageVM(message);
            messageVM.SessionId = sessionId;
            messageVM.Attachments = new List<MessageAttachmentVM>();
            if (!string.IsNullOrEmpty(message.Attachments))
            {
                var attachmentService = DIContainer.Resolve<AttachmentService>();
                // Attachments is JSON mapping a type name to a list of ids; {"a":[3,5],"b":[7]}
                // yields 3, 5, 7, with the types flattened together.
                var attachmentIds = Json.Decode<Dictionary<string, IEnumerable<long>>>(message.Attachments);
                foreach (long attachmentId in attachmentIds.Values.SelectMany(ids => ids))
                {
                    var attachment = attachmentService.Get(attachmentId);
                    if (attachment == null)
                    {
                        // Attachments that no longer exist are skipped.
                        continue;
                    }
                    messageVM.Attachments.Add(new MessageAttachmentVM
                    {
                        MediaType = attachment.MediaType,
                        MediaUrl = SiteUrls.Instance().AttachmentDownload(0, attachment.Id),
                        ThumbnailUrl = SiteUrls.Instance().AttachmentThumbnailUrl(attachment)
                    });
                }
            }
            return messageVM;
        }

        #endregion

        /// <summary>
        /// 会话的成员：两人会话为双方，团队会话为团队成员
        /// </summary>
        private IEnumerable<long> GetSessionUserIds(MessageSession session)
        {
            // In a two-person session OwnerType is User, and UserId and OwnerId are the two
            // people.
            if (session.OwnerType == TenantTypeIds.Instance().User())
            {
                // Distinct leaves a single member when both ids are the same.
                return new List<long> { session.UserId, session.OwnerId }.Distinct();
            }
            // A team session holds the creator plus every team member, and Distinct lists the
            // creator once even when they are also a member.
            var userIds = new List<long> { session.UserId };
            userIds.AddRange(DIContainer.Resolve<UserService>().GetTeamMemberIds(session.OwnerId));
            return userIds.Distinct();
        }

        private void AddUserInSession(long userId, long sessionId, long lastReadMessageId)
        {
            // Ids of 0 or less are ignored, and an existing row is never duplicated or
            // overwritten.
            if (userId <= 0 || userInSessionRepository.Get(userId, sessionId) != null)
            {
                return;
            }
            userInSessionRepository.Insert(new UserInSession { UserId = userId, SessionId = sessionId, LastReadMessageId = lastReadMessageId });
        }
    }
}
