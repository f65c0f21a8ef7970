/*
 * Writes console messages, either plain or tagged with a string label or a byte type code.
 */
namespace Brivivel.CommunicationServer
{
    public interface IHBConsole
    {
        void WriteLine(string message);
        void WriteLine(string messageType, string message);
        void WriteLine(byte type, string message);
    }
}
