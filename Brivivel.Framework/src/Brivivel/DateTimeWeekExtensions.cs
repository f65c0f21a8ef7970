using System;

namespace Brivivel
{
    /// <summary>
    /// The bounds of the week (Monday to Sunday) that holds a date.
    /// </summary>
    public static class DateTimeWeekExtensions
    {
        /// <summary>
        /// The start (00:00) of the Monday of the date's week.
        /// </summary>
        public static DateTime GetClosestMonday(this DateTime date)
        {
            int daysSinceMonday = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-daysSinceMonday);
        }

        /// <summary>
        /// The end (23:59:59.999) of the Sunday of the date's week.
        /// </summary>
        public static DateTime GetClosestSunday(this DateTime date)
        {
            return date.GetClosestMonday().AddDays(7).AddMilliseconds(-1);
        }
    }
}
