namespace Brivivel.Core.Components.SystemTasks
{
    /// <summary>
    /// Task timing mode
    /// </summary>
    public enum TaskFrequency
    {
        /// <summary>
        /// Every Weekly
        /// </summary>
        Weekly,
        /// <summary>
        /// Every Month
        /// </summary>
        PerMonth,
        /// <summary>
        /// Every Day
        /// </summary>
        EveryDay
    }
}
