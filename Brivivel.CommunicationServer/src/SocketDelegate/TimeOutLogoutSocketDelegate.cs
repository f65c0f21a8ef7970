/*
 * Closes a timed-out connection: it sends the socket a TIME_OUT_CLIENT_EXIT packet with no body,
 * removes it from the multi-client or single registry according to IsMultiClient, then closes it
 * and logs its key and client type.
 */
using Brivivel.CommunicationService;
using System.Net.Sockets;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class TimeOutLogoutSocketDelegate : ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataType.TIME_OUT_CLIENT_EXIT;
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
            SocketData ldata = new SocketData(SocketDataType.TIME_OUT_CLIENT_EXIT, null);
            SocketHelper.SocketSendData(socket.Socket, ldata);
            if (socket.IsMultiClient)
            {
                helper.RemoveMultiSocket(socket);
            }
            else
            {
                helper.RemoveSocket(socket.Key, socket.ClientType);
            }
            socket.Socket.Close();
            // Key is written unquoted as UserId, so Key 42 logs {"UserId":42,"ClientType":"..."}
            // with the client type's text.
            HBConsole.WriteLine(SocketDataType.TIME_OUT_CLIENT_EXIT, "{\"UserId\":" + socket.Key + ",\"ClientType\":\"" + socket.ClientType + "\"}");
            return true;
        }

    }
}
