/*
 * Maps wallet constraints and player groups. Each WalletConstraint row ties one user, one pool and
 * one wallet type together through three required foreign keys, and it is listed in the
 * WalletConstraints collection of each. PlayerGroup is a plain table with a required name of at
 * most 128 characters.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
  internal class WalletConstraintConfiguration : EntityTypeConfiguration<WalletConstraint>
  {
    public WalletConstraintConfiguration()
      : base()
    {
      ToTable("wallet_constraints");

      Property(p => p.Id).HasColumnName("id");
      Property(p => p.UserId).HasColumnName("user_id");
      Property(p => p.PoolId).HasColumnName("pool_id");
      Property(p => p.WalletTypeId).HasColumnName("wallet_type_id");
      Property(p => p.Autoprolongate).HasColumnName("autoprolongate");

      HasKey(p => p.Id);

      HasRequired(p => p.User).WithMany(p => p.WalletConstraints).HasForeignKey(p => p.UserId);
      HasRequired(p => p.Pool).WithMany(p => p.WalletConstraints).HasForeignKey(p => p.PoolId);
      HasRequired(p => p.WalletType).WithMany(p => p.WalletConstraints).HasForeignKey(p => p.WalletTypeId);
    }
  }

  internal class PlayerGroupConfiguration : EntityTypeConfiguration<PlayerGroup>
  {
    public PlayerGroupConfiguration()
      : base()
    {
      ToTable("player_group");

      Property(p => p.Id).HasColumnName("id");
      Property(p => p.Name).HasColumnName("name").HasMaxLength(128).IsRequired();

      HasKey(p => p.Id);
    }
  }
}
