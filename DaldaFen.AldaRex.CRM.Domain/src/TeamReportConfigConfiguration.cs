/*
 * Maps TeamReportConfig to the team_report_configs table for Entity Framework, with snake_case
 * column names, Id as the key, and links to its report, setup and player. The ten participation
 * multipliers sit inside ParticipationList but are stored as ten columns of the same row.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity.ModelConfiguration;

    internal class TeamReportConfigConfiguration : EntityTypeConfiguration<TeamReportConfig>
    {
        public TeamReportConfigConfiguration()
        {
            ToTable("team_report_configs");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.ReportId).HasColumnName("report_id");
            Property(p => p.PlayerId).HasColumnName("player_id");
            Property(p => p.SetupId).HasColumnName("setup_id");
            // Precision 18 with scale 4 keeps up to 14 digits before the point and 4 after, so a
            // value with more decimals, such as 1.23456, cannot be stored exactly.
            Property(p => p.ParticipationList.MultParticipation01).HasColumnName("participation_mult_01").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation02).HasColumnName("participation_mult_02").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation03).HasColumnName("participation_mult_03").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation04).HasColumnName("participation_mult_04").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation05).HasColumnName("participation_mult_05").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation06).HasColumnName("participation_mult_06").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation07).HasColumnName("participation_mult_07").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation08).HasColumnName("participation_mult_08").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation09).HasColumnName("participation_mult_09").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation10).HasColumnName("participation_mult_10").HasPrecision(18, 4);


            HasKey(p => p.Id);

            // Report and setup are required, so every config row must reference both; these keys
            // fill the Configs and TeamReportConfigs collections on the other side.
            HasRequired(p => p.Report).WithMany(p => p.Configs).HasForeignKey(p => p.ReportId);
            HasRequired(p => p.Setup).WithMany(p => p.TeamReportConfigs).HasForeignKey(p => p.SetupId);
            // The player link is optional, so PlayerId may be null and a config can exist with no
            // player.
            HasOptional(p => p.Player).WithMany(p => p.TeamReportConfigs).HasForeignKey(p => p.PlayerId);
        }
    }
}
