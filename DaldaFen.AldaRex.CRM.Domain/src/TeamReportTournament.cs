/*
 * Joins one tournament to one team report and stores custom hyper EV and net money values that
 * belong to that pairing.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamReportTournament
    {
        public virtual Tournament Tournament { get; set; }
        public virtual TeamReport TeamReport { get; set; }
        public int Id { get; set; }
        public int TournamentId { get; set; }
        public int TeamReportId { get; set; }
        public decimal HyperEvWonCustom { get; set; }
        public decimal MoneyNetWonCustom { get; set; }
    }
}
