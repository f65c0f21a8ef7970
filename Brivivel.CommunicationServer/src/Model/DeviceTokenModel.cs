/*
 * Carries a device type, a token string, a user id and an Operation value from the
 * DeviceTokeService namespace.
 */
using Brivivel.DeviceTokeService;

namespace Brivivel.CommunicationServer.Model
{
    public class DeviceTokenModel
    {
        public DeviceType DeviceType
        {
            get;
            set;
        }

        public string Token
        {
            get;
            set;
        }

        public long UserId
        {
            get;
            set;
        }

        public Operation Operation
        {
            get;
            set;
        }

    }
}
