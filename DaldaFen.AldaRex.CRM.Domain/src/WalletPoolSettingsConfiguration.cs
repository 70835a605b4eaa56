/*
 * Maps WalletPoolSettings to wallet_pool_settings: a preferred flag and optional in and out
 * limits, joined to Wallet in a one-to-zero-or-one relationship.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class WalletPoolSettingsConfiguration : EntityTypeConfiguration<WalletPoolSettings>
    {
        public WalletPoolSettingsConfiguration()
        {
            // Table
            ToTable("wallet_pool_settings");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.WalletId).HasColumnName("wallet_id");
            Property(p => p.IsPreferred).HasColumnName("is_preferred");
            // IsOptional lets both maximum amounts be stored as null.
            Property(p => p.MaxInAmount).HasColumnName("max_in_amount").IsOptional();
            Property(p => p.MaxOutAmount).HasColumnName("max_out_amount").IsOptional();

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Wallet).WithOptional(p => p.PoolSettings);
        }
    }
}
