/*
 * A wallet of one user, with type, currency and address, optional pool settings and the pool
 * transactions it received.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Wallet
    {
        /// <summary>
        /// Only the received-transactions list is created here; PoolSettingsId is nullable, so a
        /// wallet may have no pool settings.
        /// </summary>
        public Wallet()
        {
            ReceivePoolTransactions = new List<PoolTransaction>();
        }

        public int Id { get; set; }
        public int UserId { get; set; }
        public int? PoolSettingsId { get; set; }
        public WalletEnum Type { get; set; }
        public CurrencyEnum Currency { get; set; }
        public string Address { get; set; }

        public virtual User User { get; set; }
        public virtual WalletPoolSettings PoolSettings { get; set; }
        public virtual ICollection<PoolTransaction> ReceivePoolTransactions { get; set; }
    }
}
