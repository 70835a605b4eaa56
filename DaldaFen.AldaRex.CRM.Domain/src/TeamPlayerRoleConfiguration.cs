/*
 * Maps TeamPlayerRole to team_roles and sets up its many-to-many link to permissions through a
 * join table that has no entity class.
 */
using System.Data.Entity.ModelConfiguration.Configuration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamPlayerRoleConfiguration : EntityTypeConfiguration<TeamPlayerRole>
    {
        public TeamPlayerRoleConfiguration()
        {
            this.ToTable("team_roles");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.Title).HasColumnName("title");
            this.Property(p => p.Slug).HasColumnName("slug");

            this.HasKey(p => p.Id);
            
            // Configure Many-to-Many
            this.HasMany(p => p.Permissions)
                .WithMany(p => p.Roles)
                .Map(p =>
                {
                    // The left key belongs to the entity configured here, so role_id holds the
                    // role's Id and permission_id holds the other side's. Swapping them would read
                    // each id against the wrong table.
                    p.MapLeftKey("role_id");
                    p.MapRightKey("permission_id");
                    // Entity Framework inserts and deletes rows in this table when items are added
                    // to or removed from a role's Permissions or a permission's Roles collection.
                    p.ToTable("team_role_mm_team_role_permission");
                });
        }
    }
}
