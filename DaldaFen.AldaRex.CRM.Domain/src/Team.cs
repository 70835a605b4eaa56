/*
 * A team with title, avatar and type that owns its permissions, invitations, players and reports.
 * The constructor stamps CreatedAt with the current UTC time passed through UtcToEasternTime and
 * starts each collection empty, so members and reports can be added to a new team at once.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Team
    {
        public Team()
        {
            CreatedAt = DateTime.UtcNow.UtcToEasternTime();
            Permissions = new List<TeamPermission>();
            Invitations = new List<TeamInvitation>();
            TeamPlayers = new List<TeamPlayer>();
            Reports = new List<TeamReport>();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public DateTime CreatedAt { get; set; }
        public string AvatarName { get; set; }
        public string Type { get; set; }

        public virtual ICollection<TeamPermission> Permissions { get; set; }
        public virtual ICollection<TeamInvitation> Invitations { get; set; }
        public virtual ICollection<TeamPlayer> TeamPlayers { get; set; }
        public virtual ICollection<TeamReport> Reports { get; set; }
    }
}
