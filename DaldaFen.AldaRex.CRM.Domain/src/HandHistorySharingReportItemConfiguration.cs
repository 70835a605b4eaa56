/*
 * Maps HandHistorySharingReportItem to hand_history_sharing_report_item. Each item belongs to one
 * report and one tournament and stores two hand counts.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class HandHistorySharingReportItemConfiguration : EntityTypeConfiguration<HandHistorySharingReportItem>
    {
        public HandHistorySharingReportItemConfiguration()
        {
            // Table
            ToTable("hand_history_sharing_report_item");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.ReportId).HasColumnName("report_id");
            Property(p => p.TournamentId).HasColumnName("tournament_id");
            // PlayedHandsCount is stored in shared_hands_count; the property and column names
            // differ, so raw SQL must use the column name.
            Property(p => p.PlayedHandsCount).HasColumnName("shared_hands_count");
            Property(p => p.ReceivedHandsCount).HasColumnName("received_hands_count");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Report).WithMany(p => p.Items).HasForeignKey(p => p.ReportId);
            // Together with the report link above, this means an item cannot be saved without both
            // a valid ReportId and a valid TournamentId.
            HasRequired(p => p.Tournament).WithMany(p => p.HandHistorySharingReportItems).HasForeignKey(p => p.TournamentId);
        }
    }
}
