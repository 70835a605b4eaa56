/*
 * A transfer of an amount in one currency within a pool period, from a sending player to a
 * receiving player and that player's wallet.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class PoolTransaction
    {
        public int Id { get; set; }
        public int PoolId { get; set; }
        public int SenderId { get; set; }
        public int ReceiverId { get; set; }
        public int ReceiverWalletId { get; set; }
        public decimal Amount { get; set; }
        public CurrencyEnum Currency { get; set; }
        public virtual Player Sender { get; set; }
        public virtual Player Receiver { get; set; }
        public virtual Wallet ReceiverWallet { get; set; }
        public virtual PoolPeriod Pool { get; set; }
    }
}
