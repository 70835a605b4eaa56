/*
 * Maps PoolTransactionBalance to pool_transaction_balance, storing an amount and currency for a
 * pool and a player, with both links required.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PoolTransactionBalanceConfiguration : EntityTypeConfiguration<PoolTransactionBalance>
    {
        public PoolTransactionBalanceConfiguration()
        {
            // Table
            ToTable("pool_transaction_balance");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PoolId).HasColumnName("pool_id");
            Property(p => p.PlayerId).HasColumnName("player_id");
            Property(p => p.Amount).HasColumnName("amount");
            Property(p => p.Currency).HasColumnName("currency");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Pool).WithMany(p => p.PoolTransactionBalances).HasForeignKey(p => p.PoolId);
            // Like the pool link, this is a required relationship that keeps EF6's default cascade
            // on delete.
            HasRequired(p => p.Player).WithMany(p => p.PoolTransactionBalances).HasForeignKey(p => p.PlayerId); ;
        }
    }
}
