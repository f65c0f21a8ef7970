/*
 * Echoes a HEART_BEAT packet back unchanged to the registered connection that sent it. The
 * raw-socket overload declines it.
 */
using Brivivel.CommunicationService;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    class HeartBeatSocketDelegate:ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataType.HEART_BEAT;
        }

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

            // The send result is ignored, and the handler reports success either way.
            SocketHelper.SocketSendData(socket.Socket, data);

            return true;
        }
    }
}
