/*
 * Pairs a list of tournaments with a flag for live session mode.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournamentListDTO
    {
        public bool IsLiveSessionMode { get; set; }
        public List<TournamentDTO> Tournaments { get; set; }
    }

}
