/*
 * Holds one hand-history sharing run: its name, status, begin, end and execute dates, and repeat
 * and archive flags, along with its contracts and the reports sent under it.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class HandHistorySharing
    {
        /// <summary>
        /// Both collections start as empty lists, so a new run can take contracts and reports at
        /// once.
        /// </summary>
        public HandHistorySharing()
        {
            Contracts = new List<HandHistorySharingContract>();
            Reports = new List<HandHistorySharingReport>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public HHSharingStatus Status { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime ExecuteDate { get; set; }
        public bool AutoRepeat { get; set; }
        public bool Archived { get; set; }

        public virtual ICollection<HandHistorySharingContract> Contracts { get; set; }
        public virtual ICollection<HandHistorySharingReport> Reports { get; set; }
    }
}
