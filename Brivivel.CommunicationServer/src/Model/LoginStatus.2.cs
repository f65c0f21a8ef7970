/*
 * Login states numbered 0 to 3, from Login through LoginOtherClient.
 */
namespace Brivivel.CommunicationServer.Model
{
    public enum LoginStatus
    {
        Login = 0,
        LoginOut = 1,
        TimeOutExit = 2,
        LoginOtherClient = 3
    }
}
