/*
 * Maps ContractPayment to contract_payments, names each column explicitly and binds every payment
 * to one Contract through contract_id. The payment is reachable back from the contract as
 * Contract.Payments.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class ContractPaymentConfiguration : EntityTypeConfiguration<ContractPayment>
	{
		public ContractPaymentConfiguration()
		{
			this.ToTable("contract_payments");

			// Properties
			Property(p => p.Id).HasColumnName("id");
			Property(p => p.ContractId).HasColumnName("contract_id");
			Property(p => p.Date).HasColumnName("date");
			Property(p => p.Amount).HasColumnName("amount");
			// Longer descriptions fail EF validation on save instead of being truncated.
			Property(p => p.Description).HasMaxLength(1024).HasColumnName("description");
			// RowVersion is a store-generated concurrency token. EF adds it to the WHERE clause of
			// updates and deletes, so a row changed since it was loaded makes SaveChanges throw
			// DbUpdateConcurrencyException.
			Property(p => p.RowVersion).IsRowVersion().HasColumnName("row_version");

			// Table & Column Mappings

			// Configure Id as PK
			HasKey(p => p.Id);

			// Contract
			this.
				HasRequired(p => p.Contract).
					WithMany(p => p.Payments).
						HasForeignKey(p => p.ContractId);
		}
	}
}
