/*
 * Maps blog posts to web_blog_post, with English title and content columns alongside the main ones
 * and a slug that must be unique. Each post has a required author, and WillCascadeOnDelete(false)
 * on that link means an author who still has posts cannot simply be deleted. A many-to-many link
 * to tags goes through a separate join table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBlogPostConfiguration : EntityTypeConfiguration<WebBlogPost>
    {
        public WebBlogPostConfiguration()
        {
            ToTable("web_blog_post");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.AuthorId).HasColumnName("author_id");
            // The slug is required, holds at most 255 characters and has a unique index, so
            // inserting a second post with an existing slug fails at the database.
            Property(p => p.Slug).HasColumnName("slug").HasMaxLength(255).IsRequired()
                .HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255);
            Property(p => p.Content).HasColumnName("content");
            Property(p => p.TitleEn).HasColumnName("title_en").HasMaxLength(255);
            Property(p => p.ContentEn).HasColumnName("content_en");
            Property(p => p.CreatedAt).HasColumnName("created_at");
            Property(p => p.ModifiedAt).HasColumnName("modified_at");
            Property(p => p.IsPublished).HasColumnName("is_published");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Author)
                .WithMany(r => r.BlogPosts)
                .HasForeignKey(p => p.AuthorId)
                .WillCascadeOnDelete(false);
            // Tags and Posts are the two sides of one many-to-many relationship, so neither entity
            // holds a foreign key column.
            HasMany(p => p.Tags)
                .WithMany(t => t.Posts)
                .Map(at =>
                {
                    // MapLeftKey names the join column that points at this post, and MapRightKey
                    // the one that points at the tag. Swapping them would misread the existing
                    // join table.
                    at.MapLeftKey("blog_post_id");
                    at.MapRightKey("blog_tag_id");
                    at.ToTable("web_blog_tag_blog_post");
                });
        }
    }
}
