/*
 * Converts UTC times to Eastern and Moscow time and finds the first day of a week. Both zones are
 * looked up once by their Windows ids, when the class is first used.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Extensions
{
    public static class DateTimeExtensions
    {
        private static TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
        private static TimeZoneInfo moscowTime = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");

        public static DateTime UtcToEasternTime(this DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utc, easternZone);
        }

        public static DateTime UtcToRussianTime(this DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utc, moscowTime);
        }

        public static DateTime FirstDayOfWeek(this DateTime thisDate, DayOfWeek firstDayOfWeek)
        {
            var curDayOfWeek = (int)thisDate.DayOfWeek;

            // Days back to the week start: Wednesday (3) with Monday (1) gives 2, and Sunday (0)
            // gives -1 + 7 = 6. The result is truncated to midnight.
            var offset = curDayOfWeek - (int)firstDayOfWeek;
            if (offset < 0)
                offset += 7;

            return thisDate.AddDays(-offset).Date;
        }
    }
}
