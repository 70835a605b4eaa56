/*
 * A ledger entry that moves money from a debit account to a credit account under a transaction
 * type. It may name a user on either side. The amount is stored twice: FinAmount in FinCurrency
 * and TransAmount in TransCurrency. It also carries creation, period and transaction dates.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System;

    public class Transaction {
        /// <summary>
        /// All three dates take the local DateTime.Now at construction, and callers overwrite them
        /// as needed. FinCurrency defaults to USD, while TransCurrency keeps the default value of
        /// its enum.
        /// </summary>
        public Transaction() {
            this.TransDate = DateTime.Now;
            this.PeriodDate = DateTime.Now;
            this.CreatedDate = DateTime.Now;
            this.FinCurrency = CurrencyEnum.USD;
        }

        #region Properties

        public int Id { get; set; }

        public int TypeId { get; set; }

        /// <summary>
        /// The user ids are nullable while the account ids are required, so every transaction names
        /// both accounts but need not name any user.
        /// </summary>
        public int? DebitUserId { get; set; }

        public int? CreditUserId { get; set; }

        public int DebitAccountId { get; set; }

        public int CreditAccountId { get; set; }

        public decimal FinAmount { get; set; }

        public decimal TransAmount { get; set; }

        public CurrencyEnum FinCurrency { get; set; }

        public CurrencyEnum TransCurrency { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime PeriodDate { get; set; }

        public DateTime TransDate { get; set; }

        public string Notes { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation Properties

        public virtual User DebitUser { get; set; }

        public virtual User CreditUser { get; set; }

        public virtual TransactionType Type { get; set; }

        public virtual TransactionAccount DebitAccount { get; set; }

        public virtual TransactionAccount CreditAccount { get; set; }

        #endregion
    }
}
