/*
 * Maps TeamPlayer to team_player, where each row joins one team, one player and one role, all
 * required, and adds an IsPlayer flag and a creation time.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamPlayerConfiguration : EntityTypeConfiguration<TeamPlayer>
    {
        public TeamPlayerConfiguration()
        {
            this.ToTable("team_player");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.IsPlayer).HasColumnName("is_player");
            this.Property(p => p.CreatedAt).HasColumnName("created_at");
            this.Property(p => p.PlayerId).HasColumnName("player_id");
            this.Property(p => p.TeamId).HasColumnName("team_id");
            this.Property(p => p.RoleId).HasColumnName("role_id");

            this.HasKey(p => p.Id);

            // All three foreign keys are required, so TeamId, PlayerId and RoleId must each match
            // an existing row. The reverse TeamPlayers collections let a team, a player or a role
            // list its rows.
            this.HasRequired(p => p.Team).WithMany(p => p.TeamPlayers).HasForeignKey(p => p.TeamId);
            this.HasRequired(p => p.Player).WithMany(p => p.TeamPlayers).HasForeignKey(p => p.PlayerId);
            this.HasRequired(p => p.Role).WithMany(p => p.TeamPlayers).HasForeignKey(p => p.RoleId);
        }
    }
}
