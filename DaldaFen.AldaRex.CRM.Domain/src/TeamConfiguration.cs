/*
 * Maps Team to the teams table with Id as the key. Team has no foreign keys of its own; the
 * invitation, permission, player and report mappings point at it through team_id.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamConfiguration : EntityTypeConfiguration<Team>
    {
        public TeamConfiguration()
        {
            this.ToTable("teams");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.Title).HasColumnName("title");
            this.Property(p => p.CreatedAt).HasColumnName("created_at");
            // avatar_name allows up to 1024 characters and type up to 256.
            this.Property(p => p.AvatarName).HasColumnName("avatar_name").HasMaxLength(1024);
            this.Property(p => p.Type).HasColumnName("type").HasMaxLength(256);

            this.HasKey(p => p.Id);
        }
    }
}
