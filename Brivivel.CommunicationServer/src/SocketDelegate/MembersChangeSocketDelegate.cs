/*
 * Relays a members-change packet from a data server to the session's members, then asks
 * HBDataSources to update that session's members. Recipients are the members returned before the
 * update, plus the operated user when missing from that list. Only their single-client sockets are
 * used; the packet is forwarded unchanged and the model is logged through HBConsole.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class MembersChangeSocketDelegate : Brivivel.CommunicationService.ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.MEMBERS_CHANGE;
        }

        /// <summary>
        /// Declines every packet; member changes are handled only for registered connections.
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

            // Only data servers may send this, and unlike the other handlers there is no Authorize
            // flag check.
            if (socket.ClientType != ClientType.DataServer)
            {
                return false;
            }

            MembersChangeModel model;
            model = JsonHelper.ParseFromJson<MembersChangeModel>(data.Body);
            
            if (model == null)
            {
                return false;
            }

            // Members {1, 2} with OperatedUserId 3 give recipients 1, 2, 3. If the session has no
            // members, the list stays null and nobody is notified, not even the operated user.
            List<Int64> members = null;
            long[] sMembers=HBDataSources.GetMembers(model.SessionId);
            if (sMembers!=null && sMembers.Any())
            {
                members = sMembers.ToList<long>();
                if (!members.Contains(model.OperatedUserId)) {
                    members.Add(model.OperatedUserId);
                }
                
            }

            if (members != null)
            {
                foreach (var member in members)
                {
                    // Only GetSockets is consulted, so members' multi-client connections receive
                    // nothing.
                    var toSockets = helper.GetSockets(member.ToString()).ToArray();
                    if (toSockets == null || toSockets.Length == 0)
                    {
                        continue;
                    }

                    foreach (var s in toSockets)
                    {
                        SocketHelper.SocketSendData(s.Socket, data);
                    }
                }
            }

            // Runs after forwarding, so recipients come from the member list as it was before the
            // update.
            HBDataSources.UpdateMembers(model.SessionId);

            HBConsole.WriteLine(data.SocketDataType, model);
            return true;
        }
    }
}
