/*
 * Checks a token against a user, a data-server item or a bulletin-board item, and reads or
 * refreshes the member ids of a session.
 */
namespace Brivivel.CommunicationServer
{
    public interface IHBDataSources
    {

        //校验Token.
        bool ValidateTokenForUser(string token, long userId);
        bool ValidateTokenForDataServer(string token,long itemId);
        bool ValidateTokenForBulletinBoard(string token ,long itemId);
        long[] GetMembers(long sessionId);
        void UpdateMembers(long sessionId);
    }
}
