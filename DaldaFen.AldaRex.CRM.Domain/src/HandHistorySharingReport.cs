/*
 * Records one report sent for a sharing run under one contract, with its send date, file name,
 * details text and per-tournament items.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class HandHistorySharingReport
    {
        /// <summary>
        /// Items starts as an empty list rather than null on a new report.
        /// </summary>
        public HandHistorySharingReport()
        {
            Items = new List<HandHistorySharingReportItem>();
        }

        public int Id { get; set; }
        public int SharingId { get; set; }
        public int ContractId { get; set; }
        public DateTime SentDate { get; set; }
        public string FileName { get; set; }
        public string Details { get; set; }
        public virtual HandHistorySharing Sharing { get; set; }
        public virtual HandHistorySharingContract Contract { get; set; }
        public virtual ICollection<HandHistorySharingReportItem> Items { get; set; }
    }
}
