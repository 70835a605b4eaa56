/*
 * Maps NextContractSettings onto "next_contract_settings" and links each row to three parents.
 * User and Pool are required, so UserId and PoolId must always be set. UserWallet is optional, so
 * UserWalletId may be null.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class NextContractSettingsConfiguration : EntityTypeConfiguration<NextContractSettings>
    {
        public NextContractSettingsConfiguration()
        {
            ToTable("next_contract_settings");

            Property(p => p.Id)
                 .HasColumnName("id");
            Property(p => p.UserId)
                .HasColumnName("user_id");
            Property(p => p.PoolId)
                .HasColumnName("pool_id");
            // GGPoolFormula is stored under the shorter column name "pool_formula", so the
            // property name and the column name do not match.
            Property(p => p.GGPoolFormula)
               .HasColumnName("pool_formula");
            Property(p => p.UserWalletId)
               .HasColumnName("user_wallet_id")
               .IsOptional();

            HasKey(p => p.Id);

            // User, Pool and UserWallet each expose a NextContractSettings collection as the
            // inverse side of their foreign key.
            HasRequired(p => p.User)
                .WithMany(p => p.NextContractSettings)
                .HasForeignKey(p => p.UserId);

            HasRequired(p => p.Pool)
                .WithMany(p => p.NextContractSettings)
                .HasForeignKey(p => p.PoolId);
            
            // HasOptional here depends on the IsOptional call above, because UserWalletId must be
            // nullable for a settings row to have no wallet.
            HasOptional(p => p.UserWallet)
                .WithMany(p => p.NextContractSettings)
                .HasForeignKey(p => p.UserWalletId);
        }
    }
}
