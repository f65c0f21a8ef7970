/*
 * Handles the SHAKE_HANDS packet that turns a raw connection into a registered one. It validates
 * Token and ItemId through HBDataSources according to ClientType. For a single-client login, it
 * warns an existing connection with the same id and type by sending a CLIENT_EXIT notice. It then
 * announces the login to the user's registered connections and to every data server, stores a new
 * TSocket keyed by the ItemId string, echoes the handshake back and logs it.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using System;
using System.Linq;
using System.Text;

namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class LoginSocketDelegate : Brivivel.CommunicationService.ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataType.SHAKE_HANDS;
        }

        /// <summary>
        /// Works on the raw socket because the connection has no TSocket entry until this handler
        /// saves one.
        /// </summary>
        public bool Handle(Brivivel.CommunicationService.SocketData data, System.Net.Sockets.Socket socket, SocketHelper helper)
        {
            if (data.SocketDataType != SocketType())
            {
                return false;
            }

            // Written straight to Console, so the raw body is not sent to bulletin boards.
            Console.WriteLine(Encoding.UTF8.GetString(data.Body));
            var model = JsonHelper.ParseFromJson<LoginModel>(data.Body);

            if (model == null)
            {
                return false;
            }

            // Users (mobile, web, PC), data servers and bulletin boards each have their own
            // validator; any other client type is refused.
            switch (model.ClientType)
            {
                case ClientType.MobileClient:
                case ClientType.Web:
                case ClientType.PC:
                    if (!HBDataSources.ValidateTokenForUser(model.Token, model.ItemId))
                    {
                        return false;
                    }
                    break;
                case ClientType.DataServer:
                    if (!HBDataSources.ValidateTokenForDataServer(model.Token, model.ItemId))
                    {
                        return false;
                    }
                    break;
                case ClientType.BulletinBoard:
                    if (!HBDataSources.ValidateTokenForBulletinBoard(model.Token, model.ItemId))
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }


            TSocket tsocket = null;

            // Only single-client logins look for an earlier connection; multi-client logins skip
            // this step.
            if (!model.IsMultiClient)
            {
                tsocket = helper.GetSocket(model.ItemId.ToString(), model.ClientType) as TSocket;

                if (tsocket != null)
                {
                    // Tells the earlier connection about the login elsewhere (LoginOtherClient)
                    // before the new entry is saved.
                    var responseData = new SocketData(SocketDataType.CLIENT_EXIT, new LoginStatusChangeModel()
                    {
                        ClientType = model.ClientType,
                        ItemId = model.ItemId,
                        Message = "您的客户端已经在其他设备上登陆，如非本人操作，您的账户可能已经泄密，请及时修改密码",
                        LoginStatus = LoginStatus.LoginOtherClient
                    });
                    SocketHelper.SocketSendData(tsocket.Socket, responseData);
                }
            }

            {
                // Built before the new TSocket is saved, so the broadcast below reaches only
                // connections already registered for this id plus all data servers, not the
                // connecting one.
                var responseData = new SocketData(SocketDataType.STATUS_CHANGE, new LoginStatusChangeModel()
                {
                    ClientType = model.ClientType,
                    ItemId = model.ItemId,
                    LoginStatus = LoginStatus.Login,
                    Message = string.Format("您的账号成功在{0}登陆成功", model.ClientType)
                });

                var bubbleTargetToSockets = helper.GetSockets(model.ItemId.ToString()).ToArray();
                if (bubbleTargetToSockets != null && bubbleTargetToSockets.Length > 0)
                {
                    foreach (var s in bubbleTargetToSockets)
                    {
                        SocketHelper.SocketSendData(s.Socket, responseData);
                    }
                }
                // Multi-client connections of the same user are in a separate store and are told
                // too.
                bubbleTargetToSockets = helper.GetMultiSockets(model.ItemId.ToString()).ToArray();
                if (bubbleTargetToSockets != null && bubbleTargetToSockets.Length > 0)
                {
                    foreach (var s in bubbleTargetToSockets)
                    {
                        SocketHelper.SocketSendData(s.Socket, responseData);
                    }
                }
                // Data servers hear about every login, whatever the user.
                bubbleTargetToSockets = helper.GetSockets(ClientType.DataServer).ToArray();
                if (bubbleTargetToSockets != null && bubbleTargetToSockets.Length > 0)
                {
                    foreach (var s in bubbleTargetToSockets)
                    {
                        SocketHelper.SocketSendData(s.Socket, responseData);
                    }
                }
                // Key is the ItemId as a decimal string, the form every other handler passes to
                // GetSockets. LastTime starts at the current local time in ticks.
                tsocket = new Brivivel.CommunicationService.TSocket()
                {
                    ClientType = model.ClientType,
                    IsProcessed = false,
                    Key = model.ItemId.ToString(),
                    LastTime = DateTime.Now.Ticks,
                    IsMultiClient = model.IsMultiClient,
                    Socket = socket
                };

                // Multi-client entries go to the store that handlers reach with GetMultiSockets.
                if (model.IsMultiClient)
                {
                    helper.SaveMultiSocket(model.ItemId.ToString(), model.ClientType, tsocket);
                }
                else
                {
                    helper.SaveSocket(model.ItemId.ToString(), model.ClientType, tsocket);
                }

                // Sends the received handshake packet back to the new connection.
                SocketHelper.SocketSendData(socket, data);
                // Logged through HBConsole, so bulletin boards also receive the login record as
                // JSON.
                HBConsole.WriteLine(SocketDataType.SHAKE_HANDS, new { ClientType = model.ClientType, ItemId = model.ItemId, LoginStatus = LoginStatus.Login });
                return true;
            }
        }

        /// <summary>
        /// Declines every packet; a handshake is accepted only on the raw-socket path.
        /// </summary>
        public bool Handle(Brivivel.CommunicationService.SocketData data, TSocket socket, SocketHelper helper)
        {
            return false;
        }
    }
}
