/*
 * Maps login records to web_login_history. Each record stores the user id and name, the IP and
 * user agent, and a creation date, plus an optional last IP and last user agent.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebLoginHistoryConfiguration : EntityTypeConfiguration<WebLoginHistory>
    {
        public WebLoginHistoryConfiguration()
        {
            ToTable("web_login_history");
            Property(p => p.Id).HasColumnName("id");
            // No relationship is configured, so user_id is a plain column with no foreign key from
            // this mapping.
            Property(p => p.UserId).HasColumnName("user_id");
            Property(p => p.UserName).HasColumnName("user_name").HasMaxLength(255);
            Property(p => p.IP).HasColumnName("ip").HasMaxLength(16);
            Property(p => p.UserAgent).HasColumnName("user_agent").HasMaxLength(255).IsOptional();
            Property(p => p.CreateDate).HasColumnName("create_date");
            Property(p => p.LastIP).HasColumnName("last_ip").HasMaxLength(16).IsOptional();
            Property(p => p.LastUserAgent).HasColumnName("last_user_agent").HasMaxLength(255).IsOptional();

            HasKey(p => p.Id);
        }
    }
}
