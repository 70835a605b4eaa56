/*
 * Maps news items to web_news. Title, content, date, category and activity are required, English
 * title, content and link are optional, and there is a thumbnail and a nullable update time.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Because the class is internal, only this assembly can create and register the mapping.
    /// </summary>
    internal class WebNewsConfiguration : EntityTypeConfiguration<WebNews>
    {
        public WebNewsConfiguration()
        {
            ToTable("web_news");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255).IsRequired();
            Property(p => p.Content).HasColumnName("content").IsRequired();
            Property(p => p.Link).HasColumnName("link").HasMaxLength(255);
            // Every English column is optional, so a news item can be saved with only its
            // main-language fields.
            Property(p => p.TitleEN).HasColumnName("title_en").HasMaxLength(255);
            Property(p => p.ContentEN).HasColumnName("content_en");
            Property(p => p.LinkEN).HasColumnName("link_en").HasMaxLength(255);
            Property(p => p.Date).HasColumnName("date").IsRequired();
            Property(p => p.Category).HasColumnName("category").HasMaxLength(255).IsRequired();
            Property(p => p.Activity).HasColumnName("activity").IsRequired();
            Property(p => p.Thumbnail).HasColumnName("thumbnail").HasMaxLength(255);
            // IsOptional makes updated_at nullable, so an item that has never been updated can
            // leave it empty.
            Property(p => p.UpdatedAt).HasColumnName("updated_at").IsOptional();
            HasKey(p => p.Id);
        }
    }
}
