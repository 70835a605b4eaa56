/*
 * A report for a team, for one player when PlayerId is set, over a date range, with a status,
 * configs and tournaments.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamReport
    {
        /// <summary>
        /// Only CreatedAt is stamped, from UTC time through UtcToEasternTime; UpdatedAt, StartDate
        /// and EndDate stay DateTime.MinValue until set, and both collections start empty.
        /// </summary>
        public TeamReport()
        {
            CreatedAt = DateTime.UtcNow.UtcToEasternTime();
            Tournaments = new List<TeamReportTournament>();
            Configs = new List<TeamReportConfig>();
        }

        public int Id { get; set; }
        public int TeamId { get; set; }
        public int? PlayerId { get; set; }
        public string Title { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TeamReportStatus Status { get; set; }

        public virtual Team Team { get; set; }
        public virtual Player Player { get; set; }
        public virtual ICollection<TeamReportConfig> Configs { get; set; }
        public virtual ICollection<TeamReportTournament> Tournaments { get; set; }
    }
}
