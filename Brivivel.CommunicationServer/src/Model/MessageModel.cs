/*
 * Chat message body. SessionId selects the recipients, and SenderId is checked against the sending
 * user's socket key and membership and skipped when forwarding.
 */
using System;
using System.Collections.Generic;

namespace Brivivel.CommunicationServer.Model
{
    public class MessageModel
    {
        public long Id { get; set; }
        public long SessionId { get; set; }
        public long SenderId { get; set; }
        public string Message { get; set; }
        public IEnumerable<AttachmentModel> Attachments { get; set; }
    }

    /// <summary>
    /// Attachment entry; the handler forwards the raw packet without inspecting it.
    /// </summary>
    public class AttachmentModel
    {
        public long      Id           { get; set; }
        public MediaType MediaType    { get; set; }
        public string    ThumbnailUrl { get; set; }
        public string    MediaUrl     { get; set; }
        public DateTime  DateCreated  { get; set; }
    }
}
