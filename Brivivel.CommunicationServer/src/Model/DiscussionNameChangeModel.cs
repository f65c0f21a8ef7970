/*
 * Discussion-name-change body; SessionId selects the members the handler forwards the packet to.
 */
namespace Brivivel.CommunicationServer.Model
{
    public class DiscussionNameChangeModel
    {
        public long DiscussionId
        {
            get;set;
        }
        public long SessionId
        {
            get;set;
        }
        public string Name
        {
            get;set;
        }
    }
}
