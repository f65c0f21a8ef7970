/*
 * Forwards a bubble-prompt packet from a data server or bulletin board to every connection of the
 * user named in its body. Only the TSocket overload acts, so the sender must already be registered
 * by login. That overload checks the packet type, the sender's client type and its Authorize flag,
 * parses the body, then sends the unchanged packet to the receiver's single and multi-client
 * sockets.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System.Linq;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class BubblePromptSocketDelegate:Brivivel.CommunicationService.ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.BUBBLE_PROMPT;
        }

        /// <summary>
        /// Declines every packet; bubble prompts are handled only for registered connections.
        /// </summary>
        public bool Handle(Brivivel.CommunicationService.SocketData data, System.Net.Sockets.Socket socket, SocketHelper helper)
        {
            return false;
        }

        public bool Handle(Brivivel.CommunicationService.SocketData data, TSocket socket, SocketHelper helper)
        {
            if (data.SocketDataType != SocketType())
            {
                return false;
            }

            // Mobile, web and PC clients cannot send bubble prompts.
            if (socket.ClientType != ClientType.BulletinBoard && socket.ClientType != ClientType.DataServer)
            {
                return false;
            }

            // Each allowed type also needs its bit in AuthorizeItem; with the constructor's 255
            // both types pass.
            switch (socket.ClientType)
            {
                case ClientType.DataServer:
                    if ((Authorize.AuthorizeItem & Authorize.DataServer) == 0)
                    {
                        return false;
                    }
                    break;
                case ClientType.BulletinBoard:
                    if ((Authorize.AuthorizeItem & Authorize.BulletinBoard) == 0)
                    {
                        return false;
                    }
                    break;
            }
            // A body that parses to null rejects the packet.
            var model = JsonHelper.ParseFromJson<BubblePromptModel>(data.Body);

            if (model == null)
            {
                return false;
            }

            // Sockets are keyed by the id's decimal string, so ReceiveId 42 looks up "42". The
            // original bytes are forwarded, not a re-serialized model.
            var bubbleTargetToSockets = helper.GetSockets(model.ReceiveId.ToString()).ToArray();
            if (bubbleTargetToSockets != null && bubbleTargetToSockets.Length > 0)
            {
                foreach (var s in bubbleTargetToSockets)
                {
                    SocketHelper.SocketSendData(s.Socket, data);
                }
            }

            // Multi-client logins are stored separately and need their own lookup.
            bubbleTargetToSockets = helper.GetMultiSockets(model.ReceiveId.ToString()).ToArray();
            if (bubbleTargetToSockets != null && bubbleTargetToSockets.Length > 0)
            {
                foreach (var s in bubbleTargetToSockets)
                {
                    SocketHelper.SocketSendData(s.Socket, data);
                }
            }

            // Reports the packet as handled even when the receiver has no open connection.
            return true;
        }
    }
}
