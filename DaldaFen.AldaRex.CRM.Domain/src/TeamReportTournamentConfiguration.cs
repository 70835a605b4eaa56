/*
 * Maps TeamReportTournament to the team_report_tournament table, keyed by Id, with both the
 * tournament and the team report required.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity.ModelConfiguration;

    internal class TeamReportTournamentConfiguration : EntityTypeConfiguration<TeamReportTournament>
    {
        public TeamReportTournamentConfiguration()
        {
            ToTable("team_report_tournament");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.TournamentId).HasColumnName("tournament_id");
            Property(p => p.TeamReportId).HasColumnName("team_report_id");
            // Scale 12 within precision 18 leaves only 6 digits before the point, so custom values
            // must stay below one million in size.
            Property(p => p.HyperEvWonCustom).HasColumnName("summary_hyper_ev_won_custom").HasPrecision(18, 12);
            Property(p => p.MoneyNetWonCustom).HasColumnName("summary_money_net_won_custom").HasPrecision(18, 12);

            HasKey(p => p.Id);

            // Each row must point to an existing tournament and team report; these keys fill
            // Tournament.TeamReportTournaments and TeamReport.Tournaments.
            HasRequired(p => p.Tournament).WithMany(p => p.TeamReportTournaments).HasForeignKey(p => p.TournamentId);
            HasRequired(p => p.TeamReport).WithMany(p => p.Tournaments).HasForeignKey(p => p.TeamReportId);
        }
    }
}
