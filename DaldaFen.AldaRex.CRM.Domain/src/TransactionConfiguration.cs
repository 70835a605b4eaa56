/*
 * Maps Transaction onto fin_transaction for Entity Framework 6. Each row is tied to a required
 * transaction type, a required debit account and credit account, and optional debit and credit
 * users. The debit and credit sides each get their own foreign key column and their own inverse
 * collection on the related entity.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Transaction entity configuration
    /// </summary>
    internal class TransactionConfiguration : EntityTypeConfiguration<Transaction>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TransactionConfiguration()
        {
            // Defines Table
            ToTable("fin_transaction");

            // Defines Members
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.TypeId).HasColumnName("type_id");
            // Both user ids are nullable, so a transaction can be saved with no debit or credit
            // user; the matching HasOptional links at the end of the constructor use these
            // columns.
            Property(p => p.DebitUserId).HasColumnName("debit_user_id").IsOptional();
            Property(p => p.CreditUserId).HasColumnName("credit_user_id").IsOptional();
            Property(p => p.DebitAccountId).HasColumnName("debit_account_id");
            Property(p => p.CreditAccountId).HasColumnName("credit_account_id");
            Property(p => p.FinAmount).HasColumnName("fin_amount");
            Property(p => p.FinCurrency).HasColumnName("fin_currency");
            Property(p => p.TransAmount).HasColumnName("trans_amount");
            Property(p => p.TransCurrency).HasColumnName("trans_currency");
            Property(p => p.CreatedDate).HasColumnName("created_date");
            Property(p => p.PeriodDate).HasColumnName("period_date");
            Property(p => p.TransDate).HasColumnName("trans_date");
            Property(p => p.Notes).HasColumnName("notes").IsOptional();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            // Defines Primary Key
            HasKey(p => p.Id);

            // Defines One-To-Many Associations
            HasRequired(p => p.Type).WithMany(p => p.Transactions).HasForeignKey(p => p.TypeId);
            HasOptional(p => p.DebitUser).WithMany(p => p.DebitTransactions).HasForeignKey(p => p.DebitUserId);
            HasOptional(p => p.CreditUser).WithMany(p => p.CreditTransactions).HasForeignKey(p => p.CreditUserId);
            // Cascade delete is turned off for both account links, so deleting an account that
            // still has transactions fails rather than removing those transactions with it; the
            // type link keeps whatever EF's conventions give a required relationship.
            HasRequired(p => p.DebitAccount).WithMany(p => p.DebitTransactions).HasForeignKey(p => p.DebitAccountId).WillCascadeOnDelete(false);
            HasRequired(p => p.CreditAccount).WithMany(p => p.CreditTransactions).HasForeignKey(p => p.CreditAccountId).WillCascadeOnDelete(false);
        }

        #endregion
    }
}
