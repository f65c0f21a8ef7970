/*
 * Extra packet-type bytes, starting at 16, that the chat handlers return from SocketType() to
 * claim their packets.
 */
namespace Brivivel.CommunicationServer
{
    public class SocketDataTypeEx
    {
           public const byte CHAT_MESSAGES = 16; //聊天消息
            public const byte DISCUSSION_NAME_CHANGE = 17;
            public const byte MEMBERS_CHANGE = 18;
            public const byte BUBBLE_PROMPT=19;
            public const byte NAVIGATION_MESSAGE=20;
            public const byte DEVICE_TOKEN_COLLECTION = 21;
    }
}
