/*
 * One setting of a team report that ties it to a multipliers setup and a participation list, for
 * one player when PlayerId is set.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamReportConfig
    {
        public int Id { get; set; }
        public int ReportId { get; set; }
        public int? PlayerId { get; set; }
        public int SetupId { get; set; }
        public MultiplierParticipationList ParticipationList { get; set; }

        public virtual TeamReport Report { get; set; }
        public virtual Player Player { get; set; }
        public virtual TournamentMultipliersSetup Setup { get; set; }
    }
}
