/*
 * Maps blog tags to web_blog_tag with a required title, an optional English title and a slug that
 * must be unique.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBlogTagConfiguration : EntityTypeConfiguration<WebBlogTag>
    {
        public WebBlogTagConfiguration()
        {
            ToTable("web_blog_tag");
            Property(p => p.Id).HasColumnName("id");
            // The unique index makes inserting a second tag with an existing slug fail at the
            // database.
            Property(p => p.Slug).HasColumnName("slug").HasMaxLength(255).IsRequired()
                .HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
            Property(p => p.Title).HasColumnName("title").IsRequired();
            Property(p => p.TitleEn).HasColumnName("title_en");

            HasKey(p => p.Id);
        }
    }
}
