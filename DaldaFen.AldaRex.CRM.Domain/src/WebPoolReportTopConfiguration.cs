/*
 * Maps WebPoolReportTop to web_poolreport_top with snake_case column names, length and nullability
 * limits, and Id as key. It ties each row to a required Pool through PoolId, and that pool lists
 * the rows as WebPoolReportTops. The class is internal, so only code in this assembly can
 * construct it.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class WebPoolReportTopConfiguration : EntityTypeConfiguration<WebPoolReportTop>
    {
        public WebPoolReportTopConfiguration()
        {
            ToTable("web_poolreport_top");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PoolId).HasColumnName("pool_id");
            // DisplayName is non-nullable and capped at 255 characters, while Period is capped at
            // 32 and may be null.
            Property(p => p.DisplayName).HasColumnName("displayname").HasMaxLength(255).IsRequired();
            Property(p => p.Period).HasColumnName("period").HasMaxLength(32).IsOptional();
            Property(p => p.RelPoolEv).HasColumnName("rel_pool_ev");
            Property(p => p.RelPoolNw).HasColumnName("rel_pool_nw");
            Property(p => p.RelSwing).HasColumnName("rel_swing");
            Property(p => p.ModifiedAt).HasColumnName("modified_at");                
            Property(p => p.CreatedAt).HasColumnName("created_at");
            Property(p => p.UserId).HasColumnName("user_id").IsOptional();
            Property(p => p.Avatar).HasColumnName("avatar").HasMaxLength(255);
            Property(p => p.PlayerABI).HasColumnName("player_abi").IsOptional();

            HasKey(p => p.Id);
            
            // Relationships
            HasRequired(p => p.Pool)
                .WithMany(p => p.WebPoolReportTops)
                .HasForeignKey(x => x.PoolId);
        }
    }
}
