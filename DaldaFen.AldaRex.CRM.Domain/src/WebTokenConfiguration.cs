/*
 * Maps WebToken to web_token with Id as key. Token is required and, like Name, capped at 255
 * characters.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTokenConfiguration : EntityTypeConfiguration<WebToken>
    {
        public WebTokenConfiguration()
        {
            ToTable("web_token");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Token).HasColumnName("token").HasMaxLength(255).IsRequired();
            Property(p => p.Name).HasColumnName("name").HasMaxLength(255);

            HasKey(p => p.Id);
        }
    }
}
