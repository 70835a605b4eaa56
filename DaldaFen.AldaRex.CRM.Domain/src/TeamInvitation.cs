/*
 * An invitation from one player to another to join a team in a given role, with a message, cancel
 * and complete links and a status.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamInvitation
    {
        /// <summary>
        /// CreatedAt is the current UTC time passed through UtcToEasternTime, the same stamping
        /// done in Team, TeamPermission, TeamPlayer and TeamReport.
        /// </summary>
        public TeamInvitation()
        {
            CreatedAt = DateTime.UtcNow.UtcToEasternTime();
        }

        public int Id { get; set; }
        public int TeamId { get; set; }
        public int SenderId { get; set; }
        public int RecipientId { get; set; }
        public int RoleId { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Message { get; set; }
        public string CancelLink { get; set; }
        public string CompleteLink { get; set; }
        public InvitationStatus Status { get; set; }

        public virtual Team Team { get; set; }
        public virtual Player Sender { get; set; }
        public virtual Player Recipient { get; set; }
        public virtual TeamPlayerRole Role { get; set; }
    }
}
