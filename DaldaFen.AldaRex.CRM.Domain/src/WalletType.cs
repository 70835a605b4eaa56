/*
 * Defines three related wallet entities. UserWallet ties a user to a WalletType and holds the
 * wallet identifier, WalletType gives a wallet kind its currency and flags, and WalletConstraint
 * links a user, a PoolPeriod and a WalletType. Each class starts its collections empty in its
 * constructor.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class UserWallet
    {
        public UserWallet()
        {
            Contracts = new List<PokerPoolContract>();
            NextContractSettings = new List<NextContractSettings>();
        }
        public int Id { get; set; }
        public int TypeId { get; set; }
        public int UserId { get; set; }
        public string WalletId { get; set; }
        /// <summary>
        /// IsPoolWallet and IsPartyWallet are independent flags, so a wallet may have both, either
        /// or neither set.
        /// </summary>
        public bool IsPoolWallet { get; set; }
        public bool IsPartyWallet { get; set; }


        public virtual WalletType Type { get; set; }
        public virtual User User { get; set; }
        public virtual ICollection<PokerPoolContract> Contracts { get; set; }
        public virtual ICollection<NextContractSettings> NextContractSettings { get; set; }
    }

    public class WalletType
    {
        public WalletType()
        {
            UserWallets = new List<UserWallet>();
            WalletConstraints = new List<WalletConstraint>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Currency { get; set; }
        public bool IsCryptoWallet { get; set; }
        public bool EnabledOnWebsite { get; set;}
        public string EditDateRange { get; set; }
        /// <summary>
        /// EditDateRange and Pattern are kept as plain strings, and nothing here parses or checks
        /// them.
        /// </summary>
        public string Pattern { get; set; }


        public virtual ICollection<UserWallet> UserWallets { get; set; }
        public virtual ICollection<WalletConstraint> WalletConstraints { get; set; }
    }

    public class WalletConstraint
    {
        public WalletConstraint()
        {
            // A new constraint has auto-prolongation turned off until a caller sets it.
            Autoprolongate = false;
        }
        public int Id { get; set; }
        public int UserId { get; set; }
        public int PoolId { get; set; }
        public int WalletTypeId { get; set; }
        public bool Autoprolongate { get; set; }


        public virtual User User { get; set; }
        public virtual PoolPeriod Pool { get; set; }
        public virtual WalletType WalletType { get; set; }
    }
}
