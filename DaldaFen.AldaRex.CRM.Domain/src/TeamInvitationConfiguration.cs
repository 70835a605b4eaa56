/*
 * Maps TeamInvitation to team_invitations and ties each invitation to four required rows: a team,
 * a sender, a recipient and a role, each through its own id column.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class TeamInvitationConfiguration : EntityTypeConfiguration<TeamInvitation>
    {
        public TeamInvitationConfiguration()
        {
            this.ToTable("team_invitations");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.SenderId).HasColumnName("sender_id");
            this.Property(p => p.RecipientId).HasColumnName("recipient_id");
            this.Property(p => p.TeamId).HasColumnName("team_id");
            this.Property(p => p.RoleId).HasColumnName("role_id");
            this.Property(p => p.Status).HasColumnName("status");
            this.Property(p => p.CreatedAt).HasColumnName("created_at");
            // CompleteLink, CancelLink and Message are plain columns with no length cap set in
            // this mapping.
            this.Property(p => p.CompleteLink).HasColumnName("complete_link");
            this.Property(p => p.CancelLink).HasColumnName("cancel_link");
            this.Property(p => p.Message).HasColumnName("message");

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.Team).WithMany(p => p.Invitations).HasForeignKey(p => p.TeamId);
            // Sender and Recipient are two separate required relationships, each with its own
            // foreign key and reverse collection. As a result, an invitation's sender and
            // recipient are tracked independently, and each side can list the invitations it sent
            // or received.
            this.HasRequired(p => p.Sender).WithMany(p => p.TeamInvitationSenders).HasForeignKey(p => p.SenderId);
            this.HasRequired(p => p.Recipient).WithMany(p => p.TeamInvitationRecipients).HasForeignKey(p => p.RecipientId);
            this.HasRequired(p => p.Role).WithMany(p => p.Invitations).HasForeignKey(p => p.RoleId);
        }
    }
}
