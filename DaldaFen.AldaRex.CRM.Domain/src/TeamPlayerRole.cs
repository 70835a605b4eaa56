/*
 * A role with title and slug, linked to the team members and invitations that use it and to its
 * permissions.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamPlayerRole
    {
        /// <summary>
        /// Only Permissions is initialised, so TeamPlayers and Invitations stay null until
        /// assigned.
        /// </summary>
        public TeamPlayerRole()
        {
            Permissions = new List<TeamRolePermission>();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Slug { get; set; }

        public virtual ICollection<TeamPlayer> TeamPlayers { get; set; }
        public virtual ICollection<TeamInvitation> Invitations { get; set; }
        public virtual ICollection<TeamRolePermission> Permissions { get; set; }
    }
}
