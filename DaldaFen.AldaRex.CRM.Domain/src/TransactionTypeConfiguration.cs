/*
 * Maps TransactionType onto fin_transaction_type for Entity Framework 6. Each type is linked to
 * two independent sets of accounts, a debit set and a credit set, and each set is stored in its
 * own join table keyed by type_id and account_id.
 */
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Transaction type entity configuration
    /// </summary>
    internal class TransactionTypeConfiguration : EntityTypeConfiguration<TransactionType>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TransactionTypeConfiguration()
        {
            // Defines Table
            ToTable("fin_transaction_type");

            // Defines Members
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(1024).IsRequired();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            // Defines Primary Key
            HasKey(p => p.Id);

            // Defines Many-To-Many Associations
            HasMany(p => p.DebitAccounts).WithMany(p => p.DebitTransactionTypes).Map(cfg => 
            {
                // type_id is the left key because HasMany starts from TransactionType; account_id
                // holds the account's id.
                cfg.MapLeftKey("type_id");
                cfg.MapRightKey("account_id");
                cfg.ToTable("fin_transaction_type_mm_debit_account");
            });
            // A separate join table keeps the credit set apart from the debit set, so for one type
            // the same account can appear in either set or in both.
            HasMany(p => p.CreditAccounts).WithMany(p => p.CreditTransactionTypes).Map(cfg =>
            {
                cfg.MapLeftKey("type_id");
                cfg.MapRightKey("account_id");
                cfg.ToTable("fin_transaction_type_mm_credit_account");
            });
        }

        #endregion
    }
}
