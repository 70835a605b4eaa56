/*
 * Maps TransactionAccount onto fin_transaction_account for Entity Framework 6. It builds a
 * self-referencing tree in which an account may point to one parent through parent_id and appears
 * in that parent's Children collection.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Transaction account entity configuration
    /// </summary>
    internal class TransactionAccountConfiguration : EntityTypeConfiguration<TransactionAccount>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TransactionAccountConfiguration()
        {
            // Defines Table
            ToTable("fin_transaction_account");

            // Defines Members
            Property(p => p.Id).HasColumnName("id");
            // A null ParentId marks a top-level account; because the Parent link is optional, EF
            // by default does not cascade deletes from a parent down to its children.
            Property(p => p.ParentId).HasColumnName("parent_id").IsOptional();
            Property(p => p.Number).HasColumnName("number");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(256).IsRequired();
            Property(p => p.IsActive).HasColumnName("is_active");
            Property(p => p.Type).HasColumnName("type");
            Property(p => p.Group).HasColumnName("group");
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            // Defines Primary Key
            HasKey(p => p.Id);

            // Defines One-To-Many Associations
            HasOptional(p => p.Parent).WithMany(p => p.Children).HasForeignKey(p => p.ParentId);
        }

        #endregion
    }
}
