/*
 * Names the parts of a schedule rule, from seconds up to day of week.
 */
namespace Brivivel.Core.Components.SystemTasks
{
    /// <summary>
    /// Rule part
    /// </summary>
    public enum RulePart
    {
        seconds,
        minutes,
        hours,
        day,
        mouth,
        dayofweek
    }
}
