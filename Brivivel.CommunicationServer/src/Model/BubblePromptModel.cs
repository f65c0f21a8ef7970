/*
 * Bubble-prompt body; ReceiveId's decimal string selects the receiving sockets.
 */
namespace Brivivel.CommunicationServer.Model
{
    public class BubblePromptModel
    {
        public long ReceiveId
        {
            get;
            set;
        }

        public object Message
        {
            get;
            set;
        }
    }
}
