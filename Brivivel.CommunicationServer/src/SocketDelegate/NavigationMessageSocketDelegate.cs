/*
 * Relays a navigation message from an Admin, AdminClient or DataServer connection to every socket
 * registered under the message's ReceiveId, in both the single and the multi-client registries.
 * Each sender type needs its own bit set in Authorize.AuthorizeItem, and the body must parse as a
 * NavigationMessageModel. The packet is forwarded unchanged, and the handler returns true even
 * when no recipient is connected.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System.Linq;
using System.Net.Sockets;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class NavigationMessageSocketDelegate : ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.NAVIGATION_MESSAGE;
        }

        public bool Handle(SocketData data, Socket socket, SocketHelper helper)
        {
            return false;
        }

        public bool Handle(SocketData data, TSocket socket, SocketHelper helper)
        {
            if (data.SocketDataType != SocketType())
            {
                return false;
            }
            // Admin, AdminClient and the site (logged in as the data server) send navigation messages.
            if (socket.ClientType != ClientType.AdminClient && socket.ClientType != ClientType.Admin && socket.ClientType != ClientType.DataServer)
            {
                return false;
            }
            // Each sender type tests a different bit; with AuthorizeItem 8, an Admin passes but an
            // AdminClient, which needs bit 16, is rejected.
            switch (socket.ClientType)
            {
                case ClientType.Admin:
                    if ((Authorize.AuthorizeItem & 8) == 0)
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
                case ClientType.AdminClient:
                    if ((Authorize.AuthorizeItem & 16) == 0)
                    {
                        return false;
                    }
                    break;
            }
            NavigationMessageModel nmModel = JsonHelper.ParseFromJson<NavigationMessageModel>(data.Body);
            if (nmModel == null)
            {
                return false;
            }

            // ReceiveId is turned into the string key the registry uses; single-connection sockets
            // are sent to first, then the multi-client ones.
            TSocket[] toSockets = helper.GetSockets(nmModel.ReceiveId.ToString()).ToArray();
            if (toSockets != null && toSockets.Length > 0)
            {
                foreach (var tSocket in toSockets)
                {
                    SocketHelper.SocketSendData(tSocket.Socket, data);
                }
            }

            toSockets = helper.GetMultiSockets(nmModel.ReceiveId.ToString()).ToArray();
            if (toSockets != null && toSockets.Length > 0)
            {
                foreach (var tSocket in toSockets)
                {
                    SocketHelper.SocketSendData(tSocket.Socket, data);
                }
            }
            // Logging happens only after delivery, so rejected packets are never written.
            HBConsole.WriteLine(SocketType(), nmModel);
            return true;
        }


    }
}
