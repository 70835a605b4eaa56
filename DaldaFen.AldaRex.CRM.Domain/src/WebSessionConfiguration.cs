/*
 * Maps WebSession to web_sessions. Its key is the string SessionId, stored in sess_id and capped
 * at 128 characters, rather than a numeric id. The table also holds session data, timing and
 * optional client details.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSessionConfiguration : EntityTypeConfiguration<WebSession>
    {
        public WebSessionConfiguration()
        {
            ToTable("web_sessions");
            Property(p => p.SessionId).HasColumnName("sess_id").HasMaxLength(128);
            // Repeats the sess_id mapping with the same settings, so the model ends up the same.
            Property(p => p.SessionId).HasColumnName("sess_id").HasMaxLength(128);
            Property(p => p.SessionData).HasColumnName("sess_data");
            Property(p => p.SessionTime).HasColumnName("sess_time");
            Property(p => p.SessionLifeTime).HasColumnName("sess_lifetime");
            Property(p => p.Username).HasColumnName("username").HasMaxLength(40).IsOptional();
            Property(p => p.UserAgent).HasColumnName("user_agent").HasMaxLength(255).IsOptional();
            // Sixteen characters fit the longest dotted IPv4 text, which is 15 characters.
            Property(p => p.IP).HasColumnName("ip").HasMaxLength(16).IsOptional();
            Property(p => p.CreateDate).HasColumnName("create_date").IsOptional();
            // UpdatedAt maps to the column update_at, not updated_at as in other tables here.
            Property(p => p.UpdatedAt).HasColumnName("update_at").IsOptional();
            HasKey(p => p.SessionId);
        }
    }
}
