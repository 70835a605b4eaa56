/*
 * A node in a tree of ledger accounts; ParentId and Parent point upward and Children points
 * downward. Each account links to the transactions and transaction types that use it on either the
 * debit side or the credit side.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;

    public class TransactionAccount {
        public TransactionAccount() {
            // Only CreditTransactions is set here. Children, DebitTransactions and both
            // transaction-type collections stay null until they are assigned.
            this.CreditTransactions = new List<Transaction>();
        }

        #region Properties

        public int Id { get; set; }

        /// <summary>
        /// A null ParentId marks an account that has no parent, which is a root of the tree.
        /// </summary>
        public int? ParentId { get; set; }

        public int Number { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public TransAccountType Type { get; set; }

        public TransAccountGroup Group { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        public virtual TransactionAccount Parent { get; set; }

        public virtual ICollection<TransactionAccount> Children { get; set; }

        public virtual ICollection<Transaction> DebitTransactions { get; set; }

        public virtual ICollection<Transaction> CreditTransactions { get; set; }

        public virtual ICollection<TransactionType> DebitTransactionTypes { get; set; }

        public virtual ICollection<TransactionType> CreditTransactionTypes { get; set; }

        #endregion
    }
}
