/*
 * Maps TeamRolePermission to team_role_permissions with only Id, Title and Slug. This class
 * configures no relationships, so any links to this entity are set in other configurations.
 */
using System.Data.Entity.ModelConfiguration.Configuration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamRolePermissionConfiguration : EntityTypeConfiguration<TeamRolePermission>
    {
        public TeamRolePermissionConfiguration()
        {
            this.ToTable("team_role_permissions");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.Title).HasColumnName("title");
            this.Property(p => p.Slug).HasColumnName("slug");

            this.HasKey(p => p.Id);
        }
    }
}
