/*
 * Navigation notice with receiver and sender ids, a title, a body text and a URL.
 */
namespace Brivivel.CommunicationServer.Model
{
    public class NavigationMessageModel
    {
        public long ReceiveId { get; set; }
        public long SenderId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Url { get; set; }
    }
}
