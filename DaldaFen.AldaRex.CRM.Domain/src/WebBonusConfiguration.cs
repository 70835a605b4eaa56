/*
 * Maps bonuses to web_bonus, each with a value, an expiry and a status. A bonus may belong to a
 * user, whose Bonuses collection lists it.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBonusConfiguration : EntityTypeConfiguration<WebBonus>
    {
        public WebBonusConfiguration()
        {
            ToTable("web_bonus");
            Property(p => p.Id).HasColumnName("id");
            // IsOptional together with HasOptional lets user_id be null, so a bonus can exist
            // without a user.
            Property(p => p.UserId).HasColumnName("user_id").IsOptional();
            Property(p => p.Value).HasColumnName("value");
            Property(p => p.Expires).HasColumnName("expires");
            Property(p => p.Status).HasColumnName("status");

            HasOptional(p => p.User)
                .WithMany(u => u.Bonuses)
                .HasForeignKey(p => p.UserId);
        }
    }
}
