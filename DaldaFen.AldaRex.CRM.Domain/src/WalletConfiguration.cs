/*
 * Maps Wallet to the wallet table; each wallet belongs to exactly one user and has a type,
 * currency and address.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class WalletConfiguration : EntityTypeConfiguration<Wallet>
    {
        public WalletConfiguration()
        {
            // Table
            ToTable("wallet");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            Property(p => p.Type).HasColumnName("type");
            Property(p => p.Currency).HasColumnName("currency");
            // The address is non-null and capped at 256 characters; a null or longer value fails
            // EF validation on save.
            Property(p => p.Address).HasColumnName("address").HasMaxLength(256).IsRequired();

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.User).WithMany(p => p.Wallets).HasForeignKey(p => p.UserId);
        }
    }
}
