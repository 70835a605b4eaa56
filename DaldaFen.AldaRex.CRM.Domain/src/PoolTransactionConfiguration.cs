/*
 * Maps PoolTransaction to pool_transaction. Each row carries an amount and currency and references
 * a pool, a sender, a receiver and a receiving wallet, all four required.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PoolTransactionConfiguration : EntityTypeConfiguration<PoolTransaction>
    {
        public PoolTransactionConfiguration()
        {
            // Table
            ToTable("pool_transaction");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PoolId).HasColumnName("pool_id");
            Property(p => p.SenderId).HasColumnName("sender_id");
            Property(p => p.ReceiverId).HasColumnName("receiver_id");
            // receiver_wallet_id must point to an existing wallet; the wallet's
            // ReceivePoolTransactions collection is the other side of this link.
            Property(p => p.ReceiverWalletId).HasColumnName("receiver_wallet_id");
            Property(p => p.Amount).HasColumnName("amount");
            Property(p => p.Currency).HasColumnName("currency");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Pool).WithMany(p => p.PoolTransactions).HasForeignKey(p => p.PoolId);
            // Sender and receiver are separate relationships with their own collections,
            // SendPoolTransactions and ReceivePoolTransactions, so EF keeps the two roles apart.
            HasRequired(p => p.Sender).WithMany(p => p.SendPoolTransactions).HasForeignKey(p => p.SenderId);
            HasRequired(p => p.Receiver).WithMany(p => p.ReceivePoolTransactions).HasForeignKey(p => p.ReceiverId);
            HasRequired(p => p.ReceiverWallet).WithMany(p => p.ReceivePoolTransactions).HasForeignKey(p => p.ReceiverWalletId);
        }
    }
}
