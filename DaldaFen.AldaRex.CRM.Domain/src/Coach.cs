/*
 * A User subtype that owns CoachGroup entries. The constructor starts Groups as an empty list, so
 * a new coach can add groups right away.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Coach : User
    {
        public Coach()
        {
            Groups = new List<CoachGroup>();
        }

        public virtual List<CoachGroup> Groups { get; set; }
    }
}
