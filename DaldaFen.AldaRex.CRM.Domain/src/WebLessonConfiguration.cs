/*
 * Maps lessons to web_lessons, each with a price, title, description and enabled flag, and tied to
 * a required coach whose Lessons collection lists them.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebLessonConfiguration : EntityTypeConfiguration<WebLesson>
    {
        public WebLessonConfiguration()
        {
            ToTable("web_lessons");
            // The key is not configured here and follows the model's conventions.
            Property(p => p.CoachId).HasColumnName("coach_id");
            Property(p => p.Price).HasColumnName("price");
            Property(p => p.Title).HasColumnName("title");
            Property(p => p.Description).HasColumnName("description");
            Property(p => p.Enabled).HasColumnName("enabled");

            // WillCascadeOnDelete(false) means the database refuses to delete a coach who still
            // has lessons, rather than removing those lessons.
            HasRequired(p => p.Coach)
                .WithMany(u => u.Lessons)
                .HasForeignKey(p => p.CoachId)
                .WillCascadeOnDelete(false);
        }
    }
}
