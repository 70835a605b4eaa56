/*
 * Maps wallet types to the wallet_type table; UserWallet and WalletConstraint refer to its rows by
 * id.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
  internal class WalletTypeConfiguration : EntityTypeConfiguration<WalletType>
  {
    public WalletTypeConfiguration()
      : base()
    {
      ToTable("wallet_type");

      Property(p => p.Id).HasColumnName("id");
      Property(p => p.Name).HasColumnName("name").HasMaxLength(128).IsRequired();
      Property(p => p.Currency).HasColumnName("currency").HasMaxLength(32).IsRequired();
      Property(p => p.IsCryptoWallet).HasColumnName("crypto_wallet");
      Property(p => p.EnabledOnWebsite).HasColumnName("website");
      // EditDateRange and Pattern are optional, so a wallet type may store neither. Name and
      // Currency are required.
      Property(p => p.EditDateRange).HasColumnName("edit_date_range").HasMaxLength(16).IsOptional();
      Property(p => p.Pattern).HasColumnName("pattern").HasMaxLength(256).IsOptional();

      HasKey(p => p.Id);
    }
  }
}
