/*
 * Maps WebQuestionnaireLimit to web_users_questionnaire_limits with Id as key. Each row is linked
 * to one required User through UserId and to one required tournament description through
 * TournDescId.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebQuestionnaireLimitConfiguration : EntityTypeConfiguration<WebQuestionnaireLimit>
    {
        public WebQuestionnaireLimitConfiguration()
        {
            ToTable("web_users_questionnaire_limits");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.UserId).HasColumnName("user_id");
            Property(p => p.TournDescId).HasColumnName("tournament_desc_id");

            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.User)
                .WithMany(p => p.QuestionnaireLimits)
                .HasForeignKey(p => p.UserId);

            // The tournament description side also lists its limits as QuestionnaireLimits, the
            // same collection name the user side uses.
            HasRequired(p => p.TournDesc)
                .WithMany(p => p.QuestionnaireLimits)
                .HasForeignKey(p => p.TournDescId);

        }
    }
}
