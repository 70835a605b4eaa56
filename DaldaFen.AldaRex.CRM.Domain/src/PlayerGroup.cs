/*
 * Names a group of players; the player collection starts empty so members can be added without a
 * null check.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;

    public class PlayerGroup
    {
        public int Id { get; set; }
        public String Name { get; set; }
        public virtual ICollection<Player> Players { get; set; }

        public PlayerGroup()
        {
            Players = new List<Player>();
        }
    }
}
