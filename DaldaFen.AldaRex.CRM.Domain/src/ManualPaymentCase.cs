/*
 * An amount with a description, set by hand for one player in one pool period and linked by PoolId
 * and PlayerId.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class ManualPaymentCase
    {
        public int Id { get; set; }
        public int PoolId { get; set; }
        public int PlayerId { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public virtual PoolPeriod Pool { get; set; }
        public virtual Player Player { get; set; }
    }
}
