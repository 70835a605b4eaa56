/*
 * Holds what a parser extracts from one audit file, plus a helper that turns Unix millisecond
 * timestamps into DateTime values.
 */
using DaldaFen.AldaRex.DLL.Audit.Common;
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.DLL.Audit
{
    public class AuditHistoryResult
    {
        public string ScreenName { get; set; }
        public DateTime[] DatesRange { get; set; }
        public List<AuditRecordMap> Records { get; set; }
        public AuditPokerRoom PokerRoom { get; set; }
        public AuditLanguage Language { get; set; }
    }

    public static class Extesnsions
    {
        /// <summary>
        /// Counts milliseconds from midnight 1970-01-01 and gives a result with Kind Unspecified;
        /// for example, 1500 gives 1.5 seconds past that midnight.
        /// </summary>
        public static DateTime UnixToDateTime(this Int64 value)
        {
            return new DateTime(1970, 1, 1).AddMilliseconds(value);
        }
    }
}
