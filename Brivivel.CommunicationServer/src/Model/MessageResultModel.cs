/*
 * Holds a packet-type byte, a success flag and a message text.
 */
using Brivivel.CommunicationService;

namespace Brivivel.CommunicationServer.Model
{
    public class MessageResultModel
    {
        public byte SocketDataType { get; set; }
        public bool IsSucess { get; set; }
        public string Message { get; set; }
    }
}
