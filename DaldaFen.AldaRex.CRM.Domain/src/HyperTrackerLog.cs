/*
 * Stores one player log entry with a type and description, stamped when created and guarded by a
 * row version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DaldaFen.AldaRex.CRM.Domain.Extensions;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class HyperTrackerLog
    {
        public HyperTrackerLog()
        {
            // The default stamp is DateTimeExtensions.UtcToEasternTime applied to the current UTC
            // time, not raw UTC.
            DateTime = DateTimeExtensions.UtcToEasternTime(System.DateTime.UtcNow);
        }

        public int Id { get; set; }
        public int PlayerId { get; set; }
        public DateTime DateTime { get; set; }
        public TrackerLogTypeEnum LogType { get; set; }
        public string LogDescription { get; set; }
        /// <summary>
        /// [Timestamp] marks this array as the row-version concurrency token.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
        public virtual Player Player { get; set; }
    }
}
