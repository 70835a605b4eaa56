using System;

namespace DaldaFen.AldaRex.DLL.Tools.DateTimeHelpers
{
    public static class DateTimeExtensions
    {
        private static readonly TimeZoneInfo easternZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        /// <summary>
        /// The value is read as Eastern time whatever its Kind.
        /// </summary>
        public static DateTime EstToUtc(this DateTime est)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(est, DateTimeKind.Unspecified), easternZone);
        }

        /// <summary>
        /// The value is read as UTC whatever its Kind.
        /// </summary>
        public static DateTime UtcToEst(this DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), easternZone);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 00:00 UTC; the value is read as UTC whatever its Kind.
        /// </summary>
        public static long ToEpochTimeMilliseconds(this DateTime utc)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
        }
    }
}
