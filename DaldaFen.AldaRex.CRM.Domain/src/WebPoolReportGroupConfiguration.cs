/*
 * Maps pool report groups to web_poolreport_group. Each group has a required title and a
 * selected-players column, and belongs to a required web user whose PoolReportGroups collection
 * lists it.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class WebPoolReportGroupConfiguration : EntityTypeConfiguration<WebPoolReportGroup>
    {
        public WebPoolReportGroupConfiguration()
        {
            ToTable("web_poolreport_group");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.WebUserId).HasColumnName("web_user_id");
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255).IsRequired();
            // SelectedPlayers sits in one column, so each group stores its whole selection as a
            // single value rather than in a join table.
            Property(p => p.SelectedPlayers).HasColumnName("selected_players");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.WebUser)
                .WithMany(u => u.PoolReportGroups)
                .HasForeignKey(p => p.WebUserId);
        }
    }
}
