/*
 * Handles a client-exit packet. It checks who may log out the named item, then sends a
 * status-change packet to that item's sockets and to the admin sockets. It echoes the exit packet
 * to the sender and then drops the socket from the SocketHelper registry and closes it. Only the
 * TSocket overload of Handle does this work, and a false return means the packet was not handled.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class LogoutSocketDelegate : ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataType.CLIENT_EXIT;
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
             LoginStatusChangeModel lscModel = JsonHelper.ParseFromJson<LoginStatusChangeModel>(data.Body);

            if (lscModel == null)
            {
                return false;
            }

            SocketData lscData = new SocketData(SocketDataType.STATUS_CHANGE, lscModel);

            // Admin and AdminClient senders may log out any item; any other sender's Key must
            // equal ItemId as a string, for example Key "42" for ItemId 42.
            if (socket.ClientType != ClientType.Admin && socket.ClientType != ClientType.AdminClient)
            {
                if (lscModel.ItemId.ToString() != socket.Key)
                {
                    return false;
                }
            }

            TSocket[] itemSockets = helper.GetSockets(lscModel.ItemId.ToString()).ToArray();
            foreach (TSocket socket2 in itemSockets)
            {
                SocketHelper.SocketSendData(socket2.Socket, lscData);
            }

            TSocket[] adminSockets = helper.GetSockets(ClientType.Admin).ToArray();
            foreach (TSocket socket2 in adminSockets)
            {
                SocketHelper.SocketSendData(socket2.Socket, lscData);
            }
            HBConsole.WriteLine(SocketDataType.CLIENT_EXIT, Encoding.UTF8.GetString(data.Body));

            // Admin or single-client senders: the exit packet is echoed to the sender before the
            // socket registered for ItemId and ClientType is closed, and that registration is
            // removed even when no socket was found.
            if (socket.ClientType == ClientType.Admin || (!socket.IsMultiClient))
            {
                TSocket lsocket = helper.GetSocket(lscModel.ItemId.ToString(), lscModel.ClientType);
                if (lsocket != null)
                {
                    SocketHelper.SocketSendData(socket.Socket, data);
                    lsocket.Socket.Close();
                }
                helper.RemoveSocket(lscModel.ItemId.ToString(), lscModel.ClientType);
            }
            else
            {
                // A multi-client sender gets the echo first, is unregistered on its own, and only
                // then has its socket closed.
                SocketHelper.SocketSendData(socket.Socket, data);
                helper.RemoveMultiSocket(socket);
                if (socket!=null &&socket.Socket!=null)
                {
                    socket.Socket.Close();
                }
            }

            return true;
        }


    }
}
