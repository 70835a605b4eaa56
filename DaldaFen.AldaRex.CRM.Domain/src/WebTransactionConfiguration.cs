/*
 * Maps WebTransaction to web_transactions with Id as key. Each transaction is tied to one required
 * User, who lists it in Transactions.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTransactionConfiguration : EntityTypeConfiguration<WebTransaction>
    {
        public WebTransactionConfiguration()
        {
            ToTable("web_transactions");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            Property(p => p.Value).HasColumnName("value");
            // Sign is a separate string column capped at 16 characters, stored apart from Value.
            Property(p => p.Sign).HasColumnName("sign").HasMaxLength(16);
            Property(p => p.CreateDate).HasColumnName("create_date");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.User)
                .WithMany(p => p.Transactions)
                .HasForeignKey(p => p.UserId);


        }
    }
}
