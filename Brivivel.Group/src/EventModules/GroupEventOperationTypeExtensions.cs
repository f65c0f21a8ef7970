/*
 * Adds group operation names to EventOperationType as extension methods, so callers write
 * EventOperationType.Instance().QuitGroup() beside shared ones such as Delete(). Each method
 * ignores the instance it extends and returns a fixed string equal to its own method name. The
 * string is the value that tells the operations apart, so changing one changes what every
 * comparison against it sees, while renaming a method alone does not.
 */
using Brivivel.Events;

namespace Brivivel.Group.EventModules
{
    public static class GroupEventOperationTypeExtensions
    {
        /// <summary>
        /// The extended instance only provides the call syntax; none of its state is read.
        /// </summary>
        public static string JoinGroupImmediately(this EventOperationType eventOperationType)
        {
            return "JoinGroupImmediately";
        }

        public static string ApplyJoinGroup(this EventOperationType eventOperationType)
        {
            return "ApplyJoinGroup";
        }

        public static string RefuseApplyJoinGroup(this EventOperationType eventOperationType)
        {
            return "RefuseApplyJoinGroup";
        }

        public static string AgreeApplyJoinGroup(this EventOperationType eventOperationType)
        {
            return "AgreeApplyJoinGroup";
        }

        public static string GroupMemberAddedByManager(this EventOperationType eventOperationType)
        {
            return "GroupMemberAddedByManager";
        }

        public static string QuitGroup(this EventOperationType eventOperationType)
        {
            return "QuitGroup";
        }

        public static string DeleteGroupMember(this EventOperationType eventOperationType)
        {
            return "DeleteGroupMember";
        }

        public static string SetGroupManager(this EventOperationType eventOperationType)
        {
            return "SetGroupManager";
        }

        public static string DisBandGroup(this EventOperationType eventOperationType)
        {
            return "DisBandGroup";
        }

        public static string ChangeGroupLeader(this EventOperationType eventOperationType)
        {
            return "ChangeGroupLeader";
        }
    }
}
