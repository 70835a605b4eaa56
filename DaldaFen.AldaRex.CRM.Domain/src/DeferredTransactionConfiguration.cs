/*
 * Maps deferred transactions to the deffered_transaction table through Entity Framework's fluent
 * API: snake_case columns, Id as the key, and a required Description of at most 512 characters.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class DeferredTransactionConfiguration : EntityTypeConfiguration<DeferredTransaction>
    {
        public DeferredTransactionConfiguration()
        {
            this.ToTable("deffered_transaction");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.IsPublic).HasColumnName("is_public");
            this.Property(p => p.Description).HasColumnName("description").IsRequired().HasMaxLength(512);
            this.HasKey(p => p.Id);
        }
    }
}
