/*
 * Maps blog statistics to web_blog_stat. Each row records an action on a required post at a given
 * time and may name a visitor.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBlogStatConfiguration : EntityTypeConfiguration<WebBlogStat>
    {
        public WebBlogStatConfiguration()
        {
            ToTable("web_blog_stat");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PostId).HasColumnName("post_id");
            Property(p => p.VisitorId).HasColumnName("visitor_id");
            Property(p => p.DateTime).HasColumnName("datetime");
            // Action is required, so a stat row cannot be saved without one.
            Property(p => p.Action).HasColumnName("action").HasMaxLength(255).IsRequired();

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Post)
                .WithMany(r => r.Stats)
                .HasForeignKey(p => p.PostId);
            // HasOptional makes visitor_id nullable, so a stat can be stored without a visitor;
            // VisitorId therefore has to be a nullable type.
            HasOptional(p => p.Visitor)
                .WithMany(u => u.BlogStats)
                .HasForeignKey(p => p.VisitorId);
        }
    }
}
