/*
 * Member-list operation kind, with Remove as 0 and Add as 1.
 */
namespace Brivivel.CommunicationServer.Model
{
    public enum MembersOperatedType
    {
        Remove = 0,
        Add = 1
    }
}
