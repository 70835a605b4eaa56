/*
 * Maps WebValidHost to web_valid_hosts with Id as key and host names of up to 255 characters. It
 * links hosts to training link types many to many.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class WebValidHostConfiguration : EntityTypeConfiguration<WebValidHost>
    {
        public WebValidHostConfiguration()
        {
            ToTable("web_valid_hosts");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.HostName).HasColumnName("host_name").HasMaxLength(255);

            HasKey(p => p.Id);

            // The many-to-many link lives only in the join table web_linktypes_validhosts, so
            // neither entity table holds a foreign key to the other.
            HasMany(p => p.TrainingLinkTypes)
                .WithMany(p => p.ValidHosts)
                .Map(p =>
                {
                    p.MapLeftKey("linktype_id");
                    p.MapRightKey("validhost_id");
                    p.ToTable("web_linktypes_validhosts");
                });

        }
    }
}
