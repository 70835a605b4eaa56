/*
 * Maps blog comments to the web_blog_comment table. Each comment is tied to one required author
 * and one required post, and the other side of each link is the author's BlogComments or the
 * post's Comments collection.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBlogCommentConfiguration : EntityTypeConfiguration<WebBlogComment>
    {
        public WebBlogCommentConfiguration()
        {
            ToTable("web_blog_comment");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.PostId).HasColumnName("post_id");
            Property(p => p.AuthorId).HasColumnName("author_id");
            // IsRequired makes content NOT NULL, so saving a comment whose Content is null fails.
            Property(p => p.Content).HasColumnName("content").IsRequired();
            Property(p => p.CreatedAt).HasColumnName("created_at");
            Property(p => p.ModifiedAt).HasColumnName("modified_at");
            Property(p => p.IsPublished).HasColumnName("is_published");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Author)
                .WithMany(r => r.BlogComments)
                .HasForeignKey(p => p.AuthorId);

            // Unlike the post's author link, no WillCascadeOnDelete(false) is set here, so delete
            // behaviour follows the model's conventions.
            HasRequired(p => p.Post)
                .WithMany(s => s.Comments)
                .HasForeignKey(p => p.PostId);
        }
    }
}
