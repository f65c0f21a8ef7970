/*
 * Handles socket messages of the device-token-collection type, storing or removing a user's push
 * device token. Only the TSocket overload does the work; the raw Socket overload always returns
 * false. The body is parsed into DeviceTokenModel, and a parse failure gets a failed
 * MESSAGE_RESULT reply. For mobile, web and PC clients the user id must match the socket key. The
 * stored token for that device type and user is deleted first. On Add the code updates, falling
 * back to insert, and then replies with success.
 */
using Brivivel.CommunicationService;
using Brivivel.CommunicationServer.Model;
using Brivivel.DeviceTokeService;


namespace Brivivel.CommunicationServer.SocketDelegate
{
    public class DeviceTokenCollectionSocketDelegate:ISocketDelegate
    {
        public byte SocketType()
        {
            return SocketDataTypeEx.DEVICE_TOKEN_COLLECTION;
        }

        public bool Handle(Brivivel.CommunicationService.SocketData data, System.Net.Sockets.Socket socket, SocketHelper helper)
        {
            return false;
        }

        public bool Handle(Brivivel.CommunicationService.SocketData data, TSocket socket, SocketHelper helper)
        {
            // Messages of other types return false without any reply.
            if (data.SocketDataType != SocketType())
            {
                return false;
            }

            DeviceTokenModel model = JsonHelper.ParseFromJson<DeviceTokenModel>(data.Body);
            
            if(model==null){

                var returnData = new SocketData(SocketDataType.MESSAGE_RESULT,new MessageResultModel(){
                    IsSucess=false,
                    Message="Body Error",
                    SocketDataType=SocketType()
                });
                 SocketHelper.SocketSendData(socket.Socket, returnData);

                return false;
            }

            // Other client types skip this check; a mismatch returns false and sends no reply.
            if ((socket.ClientType == ClientType.MobileClient || socket.ClientType == ClientType.Web || socket.ClientType == ClientType.PC) && model.UserId.ToString() != socket.Key)
            {
                return false;
            }

            // For any operation other than Add, only this deletion runs, so the token ends up
            // removed.
            DeviceTokeService.DeviceTokeService.DeleteUserDeviceToken(model.DeviceType,model.UserId);
                
                // An insert is attempted only when the update reports false.
                if (model.Operation==Operation.Add && !DeviceTokeService.DeviceTokeService.UpdateUserDeviceToken(model.DeviceType, model.UserId, model.Token))
                {
                    DeviceTokeService.DeviceTokeService.AddUserDeviceToken(model.DeviceType, model.UserId, model.Token);
                }
                 
                var returnData1 = new SocketData(SocketDataType.MESSAGE_RESULT,new MessageResultModel(){
                    IsSucess=true,
                    Message=null,
                    SocketDataType=SocketType()
                });
                 SocketHelper.SocketSendData(socket.Socket, returnData1);
                 return true;
        }
    }
}
