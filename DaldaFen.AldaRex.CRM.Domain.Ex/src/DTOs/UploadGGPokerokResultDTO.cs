/*
 * Result of a GGPokerok upload: a message and the tournaments, plus the inherited error code and
 * message.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class UploadGGPokerokResultDTO : ErrorResultDTO
    {
        public string Message { get; set; }

        public List<TournamentDTO> Tournaments { get; set; }
    }
}
