/*
 * Pool settings for one wallet: a preferred flag and MaxInAmount and MaxOutAmount, where null
 * means no value is set.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WalletPoolSettings
    {
        public int Id { get; set; }
        public int WalletId { get; set; }
        public bool IsPreferred { get; set; }
        public decimal? MaxInAmount { get; set; }
        public decimal? MaxOutAmount { get; set; }
        public virtual Wallet Wallet { get; set; }
    }
}
