/*
 * Add or remove operation, numbered the other way from MembersOperatedType: Add 0, Remove 1.
 */
namespace Brivivel.CommunicationServer.Model
{
    public enum Operation
    {
        Add = 0,
        Remove = 1
    }
}
