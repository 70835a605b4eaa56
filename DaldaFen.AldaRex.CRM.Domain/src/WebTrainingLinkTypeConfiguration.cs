/*
 * Maps WebTrainingLinkType to web_training_link_types with Id as key. Each type carries a name, a
 * bonus, an order number, a disabled flag, a minimum play limit and five values, P1 to P5.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTrainingLinkTypeConfiguration : EntityTypeConfiguration<WebTrainingLinkType>
    {
        public WebTrainingLinkTypeConfiguration()
        {
            ToTable("web_training_link_types");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(255);
            Property(p => p.Bonus).HasColumnName("bonus");
            // OrderNum and P1 through P5 are marked optional. The remaining columns follow their
            // property types.
            Property(p => p.OrderNum).HasColumnName("order_num").IsOptional();
            Property(p => p.IsDisabled).HasColumnName("is_disabled");
            Property(p => p.P1).HasColumnName("p1").IsOptional();
            Property(p => p.P2).HasColumnName("p2").IsOptional();
            Property(p => p.P3).HasColumnName("p3").IsOptional();
            Property(p => p.P4).HasColumnName("p4").IsOptional();
            Property(p => p.P5).HasColumnName("p5").IsOptional();
            Property(p => p.MinPlayLimit).HasColumnName("min_play_limit");

            HasKey(p => p.Id);
        }
    }
}
