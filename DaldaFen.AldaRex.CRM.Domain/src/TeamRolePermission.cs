/*
 * A permission with title and slug, linked both to teams through TeamPermission and to the roles
 * that include it; both collections start empty.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamRolePermission
    {
        public TeamRolePermission()
        {
            Teams = new List<TeamPermission>();
            Roles = new List<TeamPlayerRole>();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Slug { get; set; }

        public virtual ICollection<TeamPermission> Teams { get; set; }
        public virtual ICollection<TeamPlayerRole> Roles { get; set; }
    }
}
