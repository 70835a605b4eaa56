/*
 * One streamed log entry: an optional player id, creation time, type and level, short and detailed
 * messages, tracker version and a session identifier string.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class StreamLogDTO
    {
        /// <summary>
        /// Nullable, so an entry can be logged with no player.
        /// </summary>
        public int? PlayerId { get; set; }

        public DateTime CreatedAt { get; set; }

        public StreamLogType LogType { get; set; }

        public StreamLogLevel LogLevel { get; set; }

        public string ShortLogMessage { get; set; }

        public string DetailLogMessage { get; set; }

        public string HyperTrackerVersion { get; set; }

        public string SessionGuid { get; set; }

        public StreamLogDTO() { }
    }
}
