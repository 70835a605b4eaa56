/*
 * Stores one stream log entry with a type, a level, short and detailed messages, the
 * HyperTrackerVersion string and a session guid, stamped when created.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DaldaFen.AldaRex.CRM.Domain.Extensions;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class HyperTrackerStreamLog
    {
        public HyperTrackerStreamLog()
        {
            // Uses the same stamp as HyperTrackerLog: UtcToEasternTime applied to UtcNow.
            CreatedAt = DateTimeExtensions.UtcToEasternTime(System.DateTime.UtcNow);
        }

        public int Id { get; set; }
        /// <summary>
        /// Nullable, so an entry can be saved with no player attached.
        /// </summary>
        public int? PlayerId { get; set; }
        public DateTime CreatedAt { get; set; }
        public StreamLogType LogType { get; set; }
        public StreamLogLevel LogLevel { get; set; }
        public string ShortLogMessage { get; set; }
        public string DetailLogMessage { get; set; }
        public string HyperTrackerVersion { get; set; }
        public string SessionGuid { get; set; }
        public virtual Player Player { get; set; }
    }
}
