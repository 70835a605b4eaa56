/*
 * Maps applied migration versions to web_migration_versions, recording each version string with
 * the time it ran.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebMigrationVersionConfiguration : EntityTypeConfiguration<WebMigrationVersion>
    {
        public WebMigrationVersionConfiguration()
        {
            ToTable("web_migration_versions");
            Property(p => p.Id).HasColumnName("id");
            // The version is required, holds at most 14 characters and has a unique index, so
            // recording the same version twice fails at the database.
            Property(p => p.Version).HasColumnName("version").HasMaxLength(14).IsRequired()
                .HasColumnAnnotation("Index", new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
            Property(p => p.ExecutedAt).HasColumnName("executed_at");

            HasKey(p => p.Id);
        }
    }

}
