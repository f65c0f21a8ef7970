/*
 * Handshake body. Token and ItemId are validated per ClientType, ItemId becomes the socket key,
 * and IsMultiClient selects the store.
 */
using Brivivel.CommunicationService;

namespace Brivivel.CommunicationServer.Model
{
    public class LoginModel
    {
        public string Token
        {
            get;set;
        }

        public long ItemId
        {
            get;set;
        }

        public bool IsMultiClient
        {
            get;set;
        }

        public ClientType ClientType
        {
            get;set;
        }
    }
}
