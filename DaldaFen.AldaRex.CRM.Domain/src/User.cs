/*
 * Holds a user account: names, birth date, gender, address and contact details, affiliate deal
 * settings and notes, with collections of pictures, contracts, transactions, credentials,
 * messages, referrals, wallets, logs, notifications and settings. The constructor creates the
 * nested objects and most collections empty, so a new user can be filled in without null checks.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;

    public class User
    {
        public User()
        {
            Address = new AddressInfo();
            Contact = new ContactInfo();
            PartyAffDeal = new PartyAffDeal();
            Pictures = new List<Picture>();
            Contracts = new List<Contract>();
            Credentials = new List<UserCredential>();
            DebitTransactions = new List<Transaction>();
            CreditTransactions = new List<Transaction>();
            ReceivedMessages = new List<Message>();
            SentMessages = new List<Message>();
            // Must come after the Contact assignment above, since it writes into that object; new
            // users default to RU.
            Contact.Language = LanguageEnum.RU;
            Referrals = new List<Player>();
            Wallets = new List<Wallet>();
            ChangeLogs = new List<ChangeLog>();
            Notifications = new List<Notification>();
            NextContractSettings = new List<NextContractSettings>();
            WalletConstraints = new List<WalletConstraint>();
        }

        public int Id { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// New users default to Male unless set.
        /// </summary>
        public GenderEnum Gender { get; set; } = GenderEnum.Male;
        public DateTime BirthDate { get; set; }
        public AddressInfo Address { get; set; }
        public ContactInfo Contact { get; set; }
        public PartyAffDeal PartyAffDeal { get; set; }
        public bool PartyWalletUseForAffPayments { get; set; }
        public string Notes { get; set; }
        public byte[] RowVersion { get; set; }
        public virtual ICollection<Picture> Pictures { get; set; }
        public virtual ICollection<Contract> Contracts { get; set; }
        public virtual ICollection<Transaction> CreditTransactions { get; set; }
        /// <summary>
        /// Debit and credit transactions are separate collections, each created empty by the
        /// constructor.
        /// </summary>
        public virtual ICollection<Transaction> DebitTransactions { get; set; }
        public virtual ICollection<UserCredential> Credentials { get; set; }
        public virtual ICollection<Message> ReceivedMessages { get; set; }
        public virtual ICollection<Message> SentMessages { get; set; }
        public virtual ICollection<Player> Referrals { get; set; }
        public virtual ICollection<Wallet> Wallets { get; set; }
        public virtual ICollection<ChangeLog> ChangeLogs { get; set; }
        /// <summary>
        /// UserWallets is not created by the constructor, so it is null on a user built with new
        /// until it is assigned or loaded.
        /// </summary>
        public virtual ICollection<UserWallet> UserWallets { get; set; }
        public virtual ICollection<Notification> Notifications { get; set; }
        public virtual ICollection<NextContractSettings> NextContractSettings { get; set; }
        public virtual ICollection<WalletConstraint> WalletConstraints { get; set; }
    }
}
