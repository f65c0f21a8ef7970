/*
 * Handler contract for one frame type byte, called with either a raw socket or a tracked TSocket.
 */
using System.Net.Sockets;

namespace Brivivel.CommunicationService
{
    public interface ISocketDelegate
    {
        byte SocketType();

        bool Handle(SocketData data, Socket socket, SocketHelper helper);

        bool Handle(SocketData data, TSocket socket, SocketHelper helper);
    }
}
