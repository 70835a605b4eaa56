/*
 * Reply shape of the spin-and-go query; Tournaments starts empty, not null.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models
{
    public class PokerCraftTournamentList
    {
        public List<PokerCraftTournament> Tournaments { get; set; } = new List<PokerCraftTournament>();
    }
}
