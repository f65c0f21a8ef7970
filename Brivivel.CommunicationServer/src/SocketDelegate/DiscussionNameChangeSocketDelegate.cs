/*
 * Relays a discussion-name-change packet from a data server or bulletin board to every member of
 * the session in its body. After the type, client-type and Authorize checks, the body is parsed,
 * the members are fetched from HBDataSources by SessionId, and the unchanged packet is sent to
 * each member's single and multi-client sockets. The parsed model is then logged through
 * HBConsole.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System;
using System.Linq;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class DiscussionNameChangeSocketDelegate : Brivivel.CommunicationService.ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.DISCUSSION_NAME_CHANGE;
        }

        /// <summary>
        /// Declines every packet; this change is handled only for registered connections.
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

            // User clients cannot rename a discussion through this path.
            if (socket.ClientType != ClientType.BulletinBoard && socket.ClientType != ClientType.DataServer)
            {
                return false;
            }
            // The sender type must also have its bit set in AuthorizeItem.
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
            // A body that parses to null rejects the packet before any member lookup.
            var model = JsonHelper.ParseFromJson<DiscussionNameChangeModel>(data.Body);

            if (model == null)
            {
                return false;
            }
            // A null or empty member list sends nothing but still logs and returns true.
            long[] members = HBDataSources.GetMembers(model.SessionId);
            if (members != null && members.Length > 0)
            {
                foreach (var member in members)
                {
                    // Keys are the member id as a decimal string, matching how login stores
                    // sockets.
                    var toSockets = helper.GetSockets(member.ToString()).ToArray();
                    if (toSockets != null && toSockets.Count() > 0)
                    {
                        foreach (var s in toSockets)
                        {
                            SocketHelper.SocketSendData(s.Socket, data);
                        }
                    }
                    // Multi-client connections sit in a separate store, so each member is looked
                    // up twice.
                    toSockets = helper.GetMultiSockets(member.ToString()).ToArray();
                    if (toSockets != null && toSockets.Count() > 0)
                    {
                        foreach (var s in toSockets)
                        {
                            SocketHelper.SocketSendData(s.Socket, data);
                        }
                    }
                }
            }

            // Logging goes through HBConsole, so bulletin boards receive the model as JSON as
            // well.
            HBConsole.WriteLine(SocketType(), model);
            return true;

        }
    }
}
