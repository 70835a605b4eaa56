/*
 * Maps static pages to web_pages with a title of up to 255 characters, an activity value, content,
 * and creation and modification times, keyed by Id.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebPageConfiguration : EntityTypeConfiguration<WebPage>
    {
        public WebPageConfiguration()
        {
            ToTable("web_pages");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255);
            Property(p => p.Activity).HasColumnName("activity");
            // Content has no length cap or required flag here, so its size and nullability come
            // from conventions.
            Property(p => p.Content).HasColumnName("content");
            Property(p => p.CreatedAt).HasColumnName("created_at");
            Property(p => p.ModifiedAt).HasColumnName("modified_at");
            HasKey(p => p.Id);
        }

    }
}
