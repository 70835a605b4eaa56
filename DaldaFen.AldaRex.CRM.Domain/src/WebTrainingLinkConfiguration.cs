/*
 * Maps WebTrainingLink to web_training_links with Id as key. Each link belongs to one required
 * User through UserId and one required WebTrainingLinkType through TypeId, and both sides list
 * their links as TrainingLinks.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTrainingLinkConfiguration : EntityTypeConfiguration<WebTrainingLink>
    {
        public WebTrainingLinkConfiguration()
        {
            ToTable("web_training_links");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            // TypeId is stored in training_link_type_id, the foreign key that the Type
            // relationship below uses.
            Property(p => p.TypeId).HasColumnName("training_link_type_id");
            Property(p => p.Link).HasColumnName("link").HasMaxLength(255);
            Property(p => p.CreateDate).HasColumnName("create_date");            
            // StatusChangeDate is the only column here marked optional. CreateDate, BonusExpires
            // and the rest take their nullability from their property types.
            Property(p => p.StatusChangeDate).HasColumnName("status_changed_date").IsOptional();            
            Property(p => p.Moderated).HasColumnName("moderated");
            Property(p => p.Agree).HasColumnName("agree");
            Property(p => p.CurrentlyPlayLimit).HasColumnName("current_play_limit");
            Property(p => p.Bonus).HasColumnName("bonus");
            Property(p => p.BonusExpires).HasColumnName("bonus_expires");

            Property(p => p.PlayLimitAgreed).HasColumnName("play_limit_agreed");
            
            Property(p => p.Touched).HasColumnName("touched");
            Property(p => p.Comment).HasColumnName("comment");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.User)
                .WithMany(p => p.TrainingLinks)
                .HasForeignKey(p => p.UserId);
                 
            // Type is required, so each link must point to an existing link type row.
            HasRequired(p => p.Type)
                .WithMany(p => p.TrainingLinks)
                .HasForeignKey(p => p.TypeId);
        }
    }
}
