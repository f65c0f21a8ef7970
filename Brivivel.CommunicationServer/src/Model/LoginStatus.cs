/*
 * Login state carried in LoginStatusChangeModel; the login handler sends Login and
 * LoginOtherClient.
 */
namespace Brivivel.CommunicationServer.Model
{
    public enum LoginStatus
    {
        Login,
        LoginOtherClient,
        Logout,
        TimeOutLogout
    }
}
