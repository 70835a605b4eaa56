/*
 * An amount in one currency for one player in one pool period, linked by PoolId and PlayerId.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class PoolTransactionBalance
    {
        public int Id { get; set; }
        public int PoolId { get; set; }
        public int PlayerId { get; set; }
        public decimal Amount { get; set; }
        public CurrencyEnum Currency { get; set; }
        public virtual Player Player { get; set; }
        public virtual PoolPeriod Pool { get; set; }
    }
}
