/*
 * Payload of the STATUS_CHANGE and CLIENT_EXIT packets that the login handler builds.
 */
using Brivivel.CommunicationService;

namespace Brivivel.CommunicationServer.Model
{
    public class LoginStatusChangeModel
    {
        public long ItemId { get; set; }
        public ClientType ClientType { get; set; }
        public string Message { get; set; }
        public LoginStatus LoginStatus { get; set; }
    }
}
