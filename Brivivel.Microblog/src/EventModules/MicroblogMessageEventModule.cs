/*
 * Mirrors posts both ways between message sessions and microblogs. A created message in a session
 * not owned by a user or discussion, and not posted from desktop, becomes a mobile microblog. A
 * created microblog whose tenant type is not user, and not posted from mobile, is sent as a
 * desktop message into its owner's session. The PostWay markers stop each mirrored item from being
 * mirrored back again.
 */
using Brivivel.Miscellaneous;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;

namespace Brivivel.Microblog.EventModules
{
    public class MicroblogMessageEventModule: IEventModule
    {
        public MicroblogService microblogService { get; set; }

        public MessageService messageService { get; set; }
        
        public void RegisterEventHandler()
        {
            // Neither handler fires until this registration runs, and both act only on Create
            // operations.
            EventBus<MessageInSession>.Instance().After += Message_After;

            EventBus<MicroblogEntity>.Instance().After += Microblog_After;
        }

        private void Message_After(MessageInSession messageInSession, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                var session = messageService.GetSession(messageInSession.SessionId);

                if (session.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
                    return;

                if (session.OwnerType == Core.Components.Discussions.TenantTypeIdsExtensions.Discussion(TenantTypeIds.Instance()))
                    return;

                var message = messageService.GetMessage(messageInSession.MessageId);
                // Desktop messages are the ones Microblog_After produces, so skipping them
                // prevents an endless mirroring loop.
                if (message.PostWay == ClientType.Desktop)
                    return;

                var microblog = new MicroblogEntity();
                microblog.Author = Core.Components.Users.UserContext.GetTrueNameByUserId(message.UserId);
                // Marked Mobile so that Microblog_After ignores this microblog instead of sending
                // it back as a message.
                microblog.PostWay = ClientType.Mobile;
                microblog.UserId = message.UserId;
                microblog.OwnerId = session.OwnerId;
                microblog.TenantTypeId = session.OwnerType;
                microblog.Body = message.Body ?? string.Empty;
                microblog.Range = ShareRange.AtUsers;
                microblog.Attachment = message.Attachments;
                microblogService.Create(microblog, null);
            }
        }

        private void Microblog_After(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                if (microblog.TenantTypeId == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()) || microblog.PostWay == ClientType.Mobile)
                    return;

                var session = messageService.GetSession(microblog.OwnerId, microblog.TenantTypeId);
                // The first microblog for an owner creates the session, owned by its author, with
                // no last message yet.
                if (session == null)
                {
                    session = new MessageSession() { UserId = microblog.UserId, OwnerId = microblog.OwnerId, OwnerType = microblog.TenantTypeId, LastMessageId = 0, LastMessageDate = System.DateTime.UtcNow };
                    messageService.CreateSession(session);
                }

                // PostWay Desktop lets Message_After recognise this message as a mirror and skip
                // it.
                var message = new Message() { UserId = microblog.UserId, Body = microblog.Body, DateCreated = microblog.DateCreated, Attachments = microblog.Attachment, PostWay = ClientType.Desktop };
                messageService.SendMessage(session.Id, message);
            }
        }
    }
}
