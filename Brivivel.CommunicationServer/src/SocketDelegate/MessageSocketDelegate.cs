/*
 * Relays a chat message to every other member of its session. It checks the type and the Authorize
 * flag for the sender's client type, parses the body and looks up the session members. User
 * clients must send as themselves and be members; data servers and bulletin boards may send for
 * any SenderId. The unchanged packet goes to each member's single and multi-client sockets except
 * the sender's, and the model is logged through HBConsole.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System.Linq;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class MessageSocketDelegate : Brivivel.CommunicationService.ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.CHAT_MESSAGES;
        }

        /// <summary>
        /// Declines every packet; chat is handled only for registered connections.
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

            // A client type not listed here skips the flag check.
            switch (socket.ClientType)
            {
                case ClientType.MobileClient:
                    if ((Authorize.AuthorizeItem & Authorize.MobileClient) == 0)
                    {
                        return false;
                    }
                    break;
                case ClientType.Web:
                    if ((Authorize.AuthorizeItem & Authorize.Web) == 0)
                    {
                        return false;
                    }
                    break;
                case ClientType.PC:
                    if ((Authorize.AuthorizeItem & Authorize.PC) == 0)
                    {
                        return false;
                    }
                    break;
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

            // A body that parses to null rejects the message.
            var model = JsonHelper.ParseFromJson<MessageModel>(data.Body);

            if (model == null)
            {
                return false;
            }

            long[] members = HBDataSources.GetMembers(model.SessionId);

            // A socket with key "7" sending SenderId 8 is rejected, as is any user client when the
            // session has no member list. Data servers and bulletin boards bypass this check.
            if (socket.ClientType == ClientType.MobileClient || socket.ClientType == ClientType.Web || socket.ClientType == ClientType.PC)
            {
                if (model.SenderId.ToString() != socket.Key || members == null || !members.Contains(model.SenderId))
                {
                    return false;
                }
            }

            if (members != null && members.Length > 0)
            {
                foreach (var member in members)
                {
                    // The sender's own connections, including its other devices, are skipped.
                    if (member == model.SenderId)
                    {
                        continue;
                    }
                    var toSockets = helper.GetSockets(member.ToString()).ToArray();
                    if (toSockets != null && toSockets.Length > 0)
                    {
                        foreach (var s in toSockets)
                        {
                            SocketHelper.SocketSendData(s.Socket, data);
                        }
                    }
                    // Multi-client connections of each member are looked up separately.
                    toSockets = helper.GetMultiSockets(member.ToString()).ToArray();
                    if (toSockets != null && toSockets.Length > 0)
                    {
                        foreach (var s in toSockets)
                        {
                            SocketHelper.SocketSendData(s.Socket, data);
                        }
                    }
                }
            }

            // A null or empty member list sends nothing but still logs and returns true.
            HBConsole.WriteLine(SocketDataTypeEx.CHAT_MESSAGES, model);
            return true;
        }
    }
}
