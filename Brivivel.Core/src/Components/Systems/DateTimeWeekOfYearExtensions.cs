using System;
using System.Globalization;

namespace Brivivel.Core.Components.Systems
{
    /// <summary>
    /// The week of its year that a date falls in.
    /// </summary>
    public static class DateTimeWeekOfYearExtensions
    {
        /// <summary>
        /// The week number (from 1) within the date's calendar year, weeks starting on Monday and
        /// week 1 holding January 1.
        /// </summary>
        public static int GetWeekOfYear(this DateTime date)
        {
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }
    }
}
