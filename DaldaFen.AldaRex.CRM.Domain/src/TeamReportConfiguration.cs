/*
 * Maps TeamReport to team_reports, where every report belongs to one team and may belong to a
 * player.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamReportConfiguration : EntityTypeConfiguration<TeamReport>
    {
        public TeamReportConfiguration()
        {
            this.ToTable("team_reports");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.TeamId).HasColumnName("team_id");
            // player_id is nullable so a report can exist without a player. A null PlayerId leaves
            // Player unset and keeps the report out of every player's TeamReports.
            this.Property(p => p.PlayerId).HasColumnName("player_id").IsOptional();
            this.Property(p => p.Title).HasColumnName("title");
            this.Property(p => p.Status).HasColumnName("status");
            this.Property(p => p.CreatedAt).HasColumnName("created_at");
            this.Property(p => p.UpdatedAt).HasColumnName("updated_at");
            // StartDate and EndDate are mapped as plain columns; this mapping sets no rule tying
            // one to the other.
            this.Property(p => p.StartDate).HasColumnName("start_date");
            this.Property(p => p.EndDate).HasColumnName("end_date");

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Team).WithMany(p => p.Reports).HasForeignKey(p => p.TeamId);
            this.HasOptional(p => p.Player).WithMany(p => p.TeamReports).HasForeignKey(p => p.PlayerId);
        }
    }
}
