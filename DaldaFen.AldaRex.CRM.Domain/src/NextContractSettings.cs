/*
 * Settings row that links a user to a pool period. It also holds an optional GG pool formula and
 * an optional wallet, and each is null when not chosen.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class NextContractSettings
    {
        public NextContractSettings()
        {
        }

        public int Id { get; set; }

        public int UserId { get; set; }

        public int PoolId { get; set; }

        public PoolFormula? GGPoolFormula { get; set; }

        /// <summary>
        /// This id is nullable, unlike UserId and PoolId, so the UserWallet navigation may be
        /// absent.
        /// </summary>
        public int? UserWalletId { get; set; }


        #region Navigation properties

        public virtual User User { get; set; }

        public virtual PoolPeriod Pool { get; set; }

        public virtual UserWallet UserWallet { get; set; }
        #endregion
    }
}
