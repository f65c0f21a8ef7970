using System.Net.Sockets;

namespace Brivivel.CommunicationService
{
    /// <summary>
    /// Per-client state. LastTime is in DateTime ticks and drives the timeout. IsProcessed marks
    /// that a read is already queued.
    /// </summary>
    public class TSocket
    {
        public Socket Socket { get; set; }

        public long LastTime { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsMultiClient { get; set; }

        public ClientType ClientType { get; set; }

        public string Key { get; set; }
    }

    public enum ClientType
    {
        MobileClient,
        Web,
        PC,
        DataServer,
        BulletinBoard,
        Admin,
        AdminClient,
        // The site logs in to the communication server as its data server.
        SERVICE = DataServer
    }
}
