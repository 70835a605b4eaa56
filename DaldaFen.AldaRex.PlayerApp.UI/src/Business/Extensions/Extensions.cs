/*
 * Extension methods for DateTime that convert UTC to two fixed system time zones and find the
 * start and end of calendar weeks, months and years relative to a given date. Both zones are
 * looked up by Windows id once, when the class is first used. The "last week", "last month" and
 * "last year" methods are built from the "this" ones, so all of them share the same
 * Monday-to-Sunday week.
 */
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// FindSystemTimeZoneById throws if the id is unknown on the machine, and then the first
        /// use of any member of the class fails.
        /// </summary>
        static TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
        static TimeZoneInfo moscowTime = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");

        public static DateTime UtcToEasternTime(this DateTime utc)
        {
            // ConvertTimeFromUtc rejects a value whose Kind is Local, so callers must pass UTC or
            // Unspecified values.
            return TimeZoneInfo.ConvertTimeFromUtc(utc, easternZone);
        }

        public static DateTime UtcToRussianTime(this DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utc, moscowTime);
        }

        public static DateTime EasternTimeToLocalTime(this DateTime et)
        {
            // The input is read as Eastern wall-clock time, converted to UTC and then to the
            // machine's own zone.
            return TimeZoneInfo.ConvertTimeFromUtc(TimeZoneInfo.ConvertTimeToUtc(et, easternZone), TimeZoneInfo.Local);
        }

        public static DateTime IncludeThisDate(this DateTime dt)
        {
            // Moves any time of day to 23:59:59.999 of the same day, so an end bound compared with
            // <= covers the whole day.
            return dt.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
        }

        public static DateTime FirstDayOfThisWeek(this DateTime dt)
        {
            // DayOfWeek runs from Sunday = 0 to Saturday = 6, and adding 6 modulo 7 makes Monday 0
            // and Sunday 6. For example, Wednesday (3) gives 9 % 7 = 2, so the date steps back two
            // days to Monday.
            int delta = ((int)dt.DayOfWeek + 6) % 7;
            return dt.AddDays(-delta).Date;
        }

        public static DateTime LastDayOfThisWeek(this DateTime dt)
        {
            // Returns Sunday at midnight, not the end of that day.
            return dt.FirstDayOfThisWeek().AddDays(6);
        }

        public static DateTime FirstDayOfLastWeek(this DateTime dt)
        {
            return dt.LastDayOfLastWeek().AddDays(-6);
        }

        public static DateTime LastDayOfLastWeek(this DateTime dt)
        {
            return dt.FirstDayOfThisWeek().AddDays(-1);
        }

        public static DateTime FirstDayOfThisMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        public static DateTime LastDayOfThisMonth(this DateTime dt)
        {
            // Stepping to the first of the next month and back one day handles every month length,
            // including February in leap years.
            return dt.FirstDayOfThisMonth().AddMonths(1).AddDays(-1);
        }

        public static DateTime FirstDayOfLastMonth(this DateTime dt)
        {
            // In January this gives the first of December of the previous year, because the year
            // is taken from the last day of last month.
            return new DateTime(dt.LastDayOfLastMonth().Year, dt.LastDayOfLastMonth().Month, 1);
        }

        public static DateTime LastDayOfLastMonth(this DateTime dt)
        {
            return dt.FirstDayOfThisMonth().AddDays(-1);
        }

        public static DateTime FirstDayOfThisYear(this DateTime dt)
        {
            return new DateTime(dt.Year, 1, 1);
        }

        public static DateTime LastDayOfThisYear(this DateTime dt)
        {
            return new DateTime(dt.Year, 12, 31);
        }

        public static DateTime FirstDayOfLastYear(this DateTime dt)
        {
            return new DateTime(dt.Year - 1, 1, 1);
        }

        public static DateTime LastDayOfLastYear(this DateTime dt)
        {
            return new DateTime(dt.Year - 1, 12, 31);
        }
    }
}
