namespace Brivivel.Events
{
    /// <summary>
    /// Adds team operation names, called as EventOperationType.Instance().JoinTeam(). The instance
    /// is never read; each method returns a fixed string.
    /// </summary>
    public static class EventOperationTypeExtensions
    {


        /// <summary>
        /// 设为组长
        /// </summary>
        /// <param name="eventOperationType"></param>
        /// <returns></returns>
        public static string SetTeamLeader(this EventOperationType eventOperationType)
        {
            // Handlers compare these strings with ==, so changing one value breaks matching
            // between publishers and handlers.
            return "SetTeamLeader";
        }

        /// <summary>
        /// 设为管理员
        /// </summary>
        /// <param name="eventOperationType"></param>
        /// <returns></returns>
        public static string SetTeamManager(this EventOperationType eventOperationType)
        {
            return "SetTeamManager";
        }

        /// <summary>
        /// 设为观察者
        /// </summary>
        /// <param name="eventOperationType"></param>
        /// <returns></returns>
        public static string SetTeamSpectator(this EventOperationType eventOperationType)
        {
            return "SetTeamSpectator";
        }

        /// <summary>
        /// 加入团队
        /// </summary>
        /// <param name="eventOperationType"></param>
        /// <returns></returns>
        public static string JoinTeam(this EventOperationType eventOperationType)
        {
            return "JoinTeam";
        }

    }
}
