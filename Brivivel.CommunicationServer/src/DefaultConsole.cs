/*
 * Logs messages to the process console and also pushes each line to every connected bulletin board
 * as a BULLETIN_BOARD packet. HBConsole is the static entry point handlers call; it forwards to
 * whichever IHBConsole is registered and serializes objects to JSON first.
 */
using Brivivel.CommunicationService;
using System;
using System.Linq;

namespace Brivivel.CommunicationServer
{
    public class DefaultConsole : IHBConsole
    {
        public void WriteLine(string message)
        {
            Console.WriteLine(message);
            // Every logged line also leaves the process through the bulletin-board sockets.
            Anouncement(message);

        }

        public void WriteLine(string messageType, string message)
        {
            Console.WriteLine(string.Format("{0} {1}", messageType, message));

            Anouncement(string.Format("{0} {1}", messageType, message));
        }

        public void WriteLine(byte type, string message)
        {
            // The type byte prints as a number; for example, type 16 with message "hi" gives "16
            // hi".
            Console.WriteLine(string.Format("{0} {1}", type, message));

            Anouncement(string.Format("{0} {1}", type, message));
        }

        /// <summary>
        /// Throws if no CommunicationServer has been constructed, since GetServer then returns
        /// null. Send results are written only to the console, so a send never re-enters
        /// Anouncement.
        /// </summary>
        public void Anouncement(string message)
        {
            SocketServer server = CommunicationServer.GetServer();
            var bulletinBoardSockets = server.SocketHelper.GetSockets(ClientType.BulletinBoard).ToArray();
            if (bulletinBoardSockets != null)
            {
                foreach (var s in bulletinBoardSockets)
                {
                    var r=SocketHelper.SocketSendData(s.Socket, new SocketData(SocketDataType.BULLETIN_BOARD, message));
                    Console.WriteLine(string.Format("zhuanfa   {0} {1} {2}", r, s.ClientType, s.Key));
                }
            }
        }
    }

    public static  class HBConsole
    {
        public static void WriteLine(string message)
        {
            // With no console registered, messages are dropped silently.
            if (HBConsoleItem != null)
            {
                HBConsoleItem.WriteLine(message);
            }
        }

        public static void WriteLine(byte type, string message)
        {
            if (HBConsoleItem != null)
            {
                HBConsoleItem.WriteLine(type, message);
            }
        }

        public static void WriteLine(byte type, object obj)
        {
            if (HBConsoleItem != null)
            {
                // The object is serialized to JSON before being written.
                HBConsoleItem.WriteLine(type, JsonHelper.GetJson(obj));
            }
        }

        public static void RegisterHBConsole(IHBConsole console)
        {
            HBConsoleItem = console;
        }

        public static IHBConsole HBConsoleItem
        {
            get;
            set;
        }
    }
}
