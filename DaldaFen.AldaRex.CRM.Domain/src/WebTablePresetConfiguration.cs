/*
 * Maps WebTablePreset to web_table_presets with Id as key. A preset may belong to one User or to
 * none, and that user lists it in WebTablePresets.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTablePresetConfiguration : EntityTypeConfiguration<WebTablePreset>
    {
        public WebTablePresetConfiguration()
        {
            ToTable("web_table_presets");
            Property(p => p.Id).HasColumnName("id");
            // Optional to match the HasOptional link below, so presets without an owner are
            // allowed.
            Property(p => p.UserId).HasColumnName("user_id").IsOptional();
            Property(p => p.Title).HasColumnName("title").IsRequired();
            Property(p => p.Columns).HasColumnName("columns").IsRequired();
            Property(p => p.Type).HasColumnName("type").HasMaxLength(255);
            Property(p => p.Flag).HasColumnName("flag").IsRequired();

            HasKey(p => p.Id);

            // Relationships
            HasOptional(p => p.User)
                .WithMany(p => p.WebTablePresets)
                .HasForeignKey(p => p.UserId);
        }
    }
}
