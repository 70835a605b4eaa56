/*
 * Maps the WebHistoryLog entity onto the web_history_log table with Entity Framework's fluent API.
 * Each property is renamed to a snake_case column, and Id is set as the key.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain.EntityConfiguration
{
    public class WebHistoryLogConfiguration : EntityTypeConfiguration<WebHistoryLog>
    {
        public WebHistoryLogConfiguration()
        {
            ToTable("web_history_log");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            // Text columns here are capped at 255 characters, and longer values are rejected when
            // saving.
            Property(p => p.UserName).HasColumnName("user_name").HasMaxLength(255);
            Property(p => p.OldValue).HasColumnName("old_value").HasMaxLength(255);
            Property(p => p.NewValue).HasColumnName("new_value").HasMaxLength(255);
            Property(p => p.Target).HasColumnName("target").HasMaxLength(255);
            Property(p => p.TargetId).HasColumnName("target_id");
            Property(p => p.TimeStamp).HasColumnName("timestamp");
            // Only these two columns are marked optional, so they accept null.
            Property(p => p.TargetUsername).HasColumnName("target_username").HasMaxLength(255).IsOptional();
            Property(p => p.TargetComments).HasColumnName("target_comments").HasMaxLength(255).IsOptional();
            HasKey(p => p.Id);
        }
    }
}
