/*
 * Maps GGPokerokAuditRecord to gg_audit_record, storing date, type, amount, balance, description
 * and transaction id, with each record tied to exactly one screen name through sn_id.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class GGPokerokAuditRecordConfiguration : EntityTypeConfiguration<GGPokerokAuditRecord>
    {
        public GGPokerokAuditRecordConfiguration()
        {
            // Table
            ToTable("gg_audit_record");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            // ScreenNameId maps to the short column sn_id, which is also the foreign key
            // configured below.
            Property(p => p.ScreenNameId).HasColumnName("sn_id");
            Property(p => p.AuditId).HasColumnName("audit_id");
            Property(p => p.Date).HasColumnName("date");
            Property(p => p.Type).HasColumnName("type");
            Property(p => p.Amount).HasColumnName("amount");
            Property(p => p.Balance).HasColumnName("balance");
            Property(p => p.Description).HasColumnName("description");
            Property(p => p.TransactionId).HasColumnName("transaction_id");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.ScreenName).WithMany(p => p.GGPokerokAuditRecords).HasForeignKey(p => p.ScreenNameId);
        }
    }
}
