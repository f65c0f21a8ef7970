/*
 * Builds the socket server, fills process-wide static state and registers the packet handlers. The
 * constructor sets Authorize.AuthorizeItem, HBConsole.HBConsoleItem and HBDataSources.DataSources,
 * and stores the server that GetServer returns. Construct a server before anything logs through
 * HBConsole, because DefaultConsole reaches bulletin-board sockets through GetServer. Start and
 * Stop only forward to the SocketServer.
 */
using Brivivel.CommunicationService;
using System;

namespace Brivivel.CommunicationServer
{ 
    /// <summary>
    /// Bit flags, one per client type. Handlers AND them with AuthorizeItem; All sets every bit and
    /// NONE clears them.
    /// </summary>
    public static class Authorize
    {

        public const byte All = 255;
        public const byte NONE = 0;
        public const byte MobileClient = 1;
        public const byte Web = 2;
        public const byte PC = 4;
        public const byte DataServer = 8;
        public const byte BulletinBoard = 16;
        /// <summary>
        /// Global mask shared by all handlers. For example, 255 &amp; 8 = 8 lets data servers
        /// through, while a mask of 7 gives 7 &amp; 8 = 0 and rejects them.
        /// </summary>
        public static byte AuthorizeItem
        {
            get;set;
        }
        public static Int64 ValidateTokenByUser(string token)
        {
            return -1;
        }
        
        public static Int64 ValidateTokenByDataServer(string token)
        {
            return -1;
        }

        public static Int64 ValidateTokenByBulletinBoard(string token)
        {
            return -1;
        }
    }

    public class CommunicationServer
    {

        /// <summary>
        /// Listens on port 5571 when no port is given.
        /// </summary>
        public CommunicationServer() : this(5571)
        {}

        public CommunicationServer(int port)
        {

            socketServer = new SocketServer(port);

            // 255 sets every flag bit, so every client-type check in the handlers passes.
            Authorize.AuthorizeItem = 255;

            HBConsole.HBConsoleItem = new DefaultConsole();

            HBDataSources.DataSources = new DefaultDataSources();

            // Each handler claims packets by the byte its SocketType() returns. The login handler
            // stores the per-connection entries that the other handlers look up by key.
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.BubblePromptSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.DiscussionNameChangeSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.LoginSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.LogoutSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.NavigationMessageSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.TimeOutLogoutSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.MessageSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.MembersChangeSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.HeartBeatSocketDelegate());
            socketServer.SocketHelper.AddSocketDelegat(new Brivivel.CommunicationServer.SocketDelegate.DeviceTokenCollectionSocketDelegate());
        }

        public void Start()
        {
            socketServer.Start();
        }

        public void Stop()
        {
            socketServer.Stop();
        }
        /// <summary>
        /// Returns null until a CommunicationServer has been constructed.
        /// </summary>
        public static SocketServer GetServer()
        {
            return socketServer;
        }
        /// <summary>
        /// Static, so constructing a second instance replaces the server that every GetServer
        /// caller sees.
        /// </summary>
        private static SocketServer socketServer;
    }
}
