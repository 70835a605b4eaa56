/*
 * Maps the Contract entity onto the "contract" table for Entity Framework 6. Each property gets an
 * explicit snake_case column name, Id is the key, and each contract is tied to one required User
 * through UserId.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class ContractConfiguration : EntityTypeConfiguration<Contract>
    {
        public ContractConfiguration()
        {
            // Entity Framework reads and writes every contract through this table name, so
            // renaming the table means changing this string too.
            ToTable("contract");

            Property(p => p.Id)
                .HasColumnName("id");
            Property(p => p.UserId)
                .HasColumnName("user_id");
            Property(p => p.CreationDate)
                .HasColumnName("create_date");
            Property(p => p.BeginDate)
                .HasColumnName("begin_date")
                .IsOptional();
            Property(p => p.EndDate)
                .HasColumnName("end_date")
                .IsOptional();
            // IsRowVersion makes row_version a store-generated concurrency token. An update or
            // delete whose row_version no longer matches the row fails instead of overwriting a
            // newer change.
            Property(p => p.RowVersion)
                .HasColumnName("row_version")
                .IsRowVersion();
            Property(p => p.Comments)
                .HasColumnName("comments");
            Property(p => p.Deleted)
                .HasColumnName("deleted");
            Property(p => p.Status)
                .HasColumnName("status");

            HasKey(p => p.Id);

            // Because the relationship is required, UserId must point at an existing user, and
            // User.Contracts is the inverse collection of the same foreign key.
            HasRequired(p => p.User)
                .WithMany(p => p.Contracts)
                .HasForeignKey(p => p.UserId);
        }
    }
}
