/*
 * Defines ledger transaction types and two payment strategy settings classes. The standard
 * strategy has a discount switch and a discount fraction, and the fixed strategy has a fee amount
 * and a fee currency.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Kind of ledger transaction, with the accounts it may debit and credit.
    /// </summary>
    public class TransactionType {
        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        /// <summary>
        /// Inverse side of TransactionAccount.DebitTransactionTypes; CreditAccounts mirrors it
        /// through CreditTransactionTypes.
        /// </summary>
        public virtual ICollection<TransactionAccount> DebitAccounts { get; set; }

        public virtual ICollection<TransactionAccount> CreditAccounts { get; set; }

        public virtual ICollection<Transaction> Transactions { get; set; }

        #endregion
    }

    public class PaymentStrategyStandard  {
        /// <summary>
        /// The expression 100m / 100.00m evaluates to 1.00, so the default fraction stands for 100
        /// percent.
        /// </summary>
        public decimal DiscountPtg { get; set; } = 100m / 100.00m;

        public bool Discount { get; set; }
    }

    public class PaymentStrategyFixed {
        public decimal FeeAmount { get; set; }

        /// <summary>
        /// Defaults to USD, the same default that Transaction uses for FinCurrency.
        /// </summary>
        public CurrencyEnum FeeCurrency { get; set; } = CurrencyEnum.USD;
    }
}
