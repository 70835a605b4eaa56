/*
 * Maps HandHistorySharingReport to hand_history_sharing_report, where each row belongs to exactly
 * one sharing and one contract through two required foreign keys.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class HandHistorySharingReportConfiguration : EntityTypeConfiguration<HandHistorySharingReport>
    {
        public HandHistorySharingReportConfiguration()
        {
            ToTable("hand_history_sharing_report");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.SharingId).HasColumnName("sharing_id");
            Property(p => p.ContractId).HasColumnName("contract_id");
            Property(p => p.SentDate).HasColumnName("sent_date");
            Property(p => p.FileName).HasColumnName("file_name").HasMaxLength(1024);
            Property(p => p.Details).HasColumnName("details");

            HasKey(p => p.Id);

            // Because the link is required, sharing_id is non-nullable and every report must
            // reference an existing sharing, which lists its reports through Reports.
            HasRequired(p => p.Sharing)
                .WithMany(x => x.Reports)
                .HasForeignKey(x => x.SharingId);

            // The same rule holds for contract_id, and a contract reaches these rows through
            // SharingReports.
            HasRequired(p => p.Contract)
                .WithMany(x => x.SharingReports)
                .HasForeignKey(x => x.ContractId);
        }
    }
}
