/*
 * Maps TeamPermission rows in team_mm_team_role_permission. Each row links one required team to
 * one required permission and carries its own Id, creation time and EnableVsDisable value.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamPermissionConfiguration : EntityTypeConfiguration<TeamPermission>
    {
        public TeamPermissionConfiguration()
        {
            this.ToTable("team_mm_team_role_permission");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.TeamId).HasColumnName("team_id");
            this.Property(p => p.PermissionId).HasColumnName("permission_id");
            this.Property(p => p.CreatedAt).HasColumnName("created_at");
            this.Property(p => p.EnableVsDisable).HasColumnName("enable_vs_disable");

            // Because this link row is its own entity with extra columns, it is mapped through two
            // required one-to-many relationships rather than a Map join table.
            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Team).WithMany(p => p.Permissions).HasForeignKey(p => p.TeamId);
            this.HasRequired(p => p.Permission).WithMany(p => p.Teams).HasForeignKey(p => p.PermissionId);
        }
    }
}
