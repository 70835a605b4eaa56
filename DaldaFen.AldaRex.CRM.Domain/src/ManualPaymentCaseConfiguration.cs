/*
 * Maps ManualPaymentCase to manual_payment_cases, linking each case to exactly one pool and one
 * player, with a high-precision amount and an optional description.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class ManualPaymentCaseConfiguration : EntityTypeConfiguration<ManualPaymentCase>
    {
        public ManualPaymentCaseConfiguration()
        {
            // Table
            ToTable("manual_payment_cases");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PoolId).HasColumnName("pool_id");
            Property(p => p.PlayerId).HasColumnName("player_id");
            // Precision 18 with scale 12 leaves 6 digits before the point: 123456.000000000001
            // fits, but 1234567 does not.
            Property(p => p.Amount).HasColumnName("amount").HasPrecision(18, 12);
            // The column is nullable, so a case may have no description.
            Property(p => p.Description).HasColumnName("description").IsOptional();

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Pool).WithMany(p => p.ManualPaymentCases).HasForeignKey(p => p.PoolId);
            // Both links are required, and by EF6 default both cascade on delete.
            HasRequired(p => p.Player).WithMany(p => p.ManualPaymentCases).HasForeignKey(p => p.PlayerId);
        }
    }
}
