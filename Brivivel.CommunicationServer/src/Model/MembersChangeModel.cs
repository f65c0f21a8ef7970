/*
 * Members-change body. SessionId selects the members to notify and refresh, and OperatedUserId is
 * added as a recipient when it is missing from that list.
 */
namespace Brivivel.CommunicationServer.Model
{
    public class MembersChangeModel
    {
        public long SessionId
        {
            get;set;
        }
        public long OwnerId 
        {
            get;set;
        }
        public string OwnerType
        {
            get;set;
        }
        public long OperatedUserId
        {
            get;set;
        }

        public MembersOperatedType MembersOperatedType
        {
            get;set;
        }
    }
}
