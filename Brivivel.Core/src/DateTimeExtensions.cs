/*
 * Formats dates for display: relative phrases for recent times, and the site's date and time
 * formats otherwise. Every pattern comes from ResourceAccessor.
 */
using System;
using Brivivel.Localization;

namespace Brivivel.Core
{
    /// <summary>
    /// Friendly dates ("刚刚", "5分钟前", "昨天 10:20", ...) from the site's resource strings.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static string ToFriendlyDate(this DateTime date)
        {
            // The zero date gets its own text rather than a span of thousands of years.
            if (date == DateTime.MinValue)
            {
                return ResourceAccessor.GetString("Common_DateTimeWhenZero");
            }
            // The date is compared with the clock of its own kind, so a UTC date is measured
            // against UtcNow, while local and unspecified dates use local time.
            DateTime now = date.Kind == DateTimeKind.Utc ? DateTime.UtcNow : DateTime.Now;
            TimeSpan span = now - date;
            string time = date.ToString(ResourceAccessor.GetString("Common_DefaultTimeFormat"));
            // A future date gives a negative span, so it also ends up here and shows as now.
            if (span.TotalSeconds < 10)
            {
                return ResourceAccessor.GetString("Common_Now");
            }
            if (span.TotalMinutes < 1)
            {
                return string.Format(ResourceAccessor.GetString("Common_Pattern_SecondsAgo"), (int)span.TotalSeconds);
            }
            if (span.TotalHours < 1)
            {
                return string.Format(ResourceAccessor.GetString("Common_Pattern_MinutelAgo"), (int)span.TotalMinutes);
            }
            // This is reached only at one hour or more. For example, 09:00 seen at 14:30 is 5.5
            // hours, truncated to 5 hours ago.
            if (date.Date == now.Date)
            {
                return string.Format(ResourceAccessor.GetString("Common_Pattern_HoursAgo"), (int)span.TotalHours);
            }
            if (date.Date == now.Date.AddDays(-1))
            {
                return string.Format(ResourceAccessor.GetString("Common_YesterdayAt"), time);
            }
            if (date.Date == now.Date.AddDays(-2))
            {
                return string.Format(ResourceAccessor.GetString("Common_BeforeYesterday"), time);
            }
            // After the earlier checks this covers 3 to 6 calendar days back, counted in whole
            // days. For example, a date 5 days before today shows 5 days ago, whatever its time.
            if (date.Date > now.Date.AddDays(-7))
            {
                return string.Format(ResourceAccessor.GetString("Common_Pattern_DayAgo"), (now.Date - date.Date).Days);
            }
            if (date.Year == now.Year)
            {
                return string.Format(ResourceAccessor.GetString("Common_Pattern_CNMonthDay"), date.Month, date.Day);
            }
            return date.ToString(ResourceAccessor.GetString("Common_DefaultDateFormat"));
        }

        /// <summary>
        /// The date in the site's date format, followed by the time in its time format when
        /// includeTime is true.
        /// </summary>
        public static string ToUserDateString(this DateTime date, bool includeTime)
        {
            string format = ResourceAccessor.GetString("Common_DefaultDateFormat");
            if (includeTime)
            {
                format += " " + ResourceAccessor.GetString("Common_DefaultTimeFormat");
            }
            return date.ToString(format);
        }
    }
}
