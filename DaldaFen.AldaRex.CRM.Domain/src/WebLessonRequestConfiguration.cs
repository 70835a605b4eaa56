/*
 * Maps lesson requests to web_lesson_requests. Each request belongs to a required lesson and may
 * come from a registered user, an email address or both, with a comment and a creation date.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebLessonRequestConfiguration : EntityTypeConfiguration<WebLessonRequest>
    {
        public WebLessonRequestConfiguration()
        {
            ToTable("web_lesson_requests");
            Property(p => p.Id).HasColumnName("id");
            // user_id and email are both nullable, so a request can be stored with either one,
            // both or neither; this mapping does not demand at least one.
            Property(p => p.UserId).HasColumnName("user_id").IsOptional();
            Property(p => p.LessonId).HasColumnName("lesson_id");
            Property(p => p.Email).HasColumnName("email").HasMaxLength(255).IsOptional();
            Property(p => p.Comment).HasColumnName("comment");
            Property(p => p.CreateDate).HasColumnName("create_date");

            HasOptional(p => p.User)
                .WithMany(u => u.LessonRequests)
                .HasForeignKey(p => p.UserId);
            // The lesson link is required, so every request needs a valid lesson_id.
            HasRequired(p => p.Lesson)
                .WithMany(u => u.LessonRequests)
                .HasForeignKey(p => p.LessonId);
        }
    }
}
