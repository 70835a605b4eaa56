/*
 * A named group tied to one Coach through CoachId, holding the Players assigned to it. Players
 * starts empty, and the non-nullable CoachId means every group names a coach.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class CoachGroup
    {
        public CoachGroup()
        {
            Players = new List<Player>();
        }
        public int Id { get; set; }
        public int CoachId { get; set; }
        public string Name { get; set; }
        public virtual Coach Coach { get; set; }
        public virtual ICollection<Player> Players { get; set; }
    }
}
