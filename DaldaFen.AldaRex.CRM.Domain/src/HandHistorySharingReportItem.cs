/*
 * Holds one tournament's line in a sharing report, with how many hands were played and how many
 * were received, tied to the report by ReportId.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class HandHistorySharingReportItem
    {
        public int Id { get; set; }
        public int ReportId { get; set; }
        public int TournamentId { get; set; }
        public int PlayedHandsCount { get; set; }
        public int ReceivedHandsCount { get; set; }
        public virtual HandHistorySharingReport Report { get; set; }
        public virtual TournamentDescription Tournament { get; set; }
    }
}
