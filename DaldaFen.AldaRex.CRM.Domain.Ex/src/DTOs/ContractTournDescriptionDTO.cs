/*
 * Links a contract to a tournament description, optionally for one screen name, with an optional
 * date and first/last tournament-id window, a pool formula and an involvement value. It also
 * carries details for the open pool and the closed pool, and the participation setups chosen per
 * multiplier setup.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class ContractTournDescriptionDTO
    {
        public int Id { get; set; }

        public int ContractId { get; set; }

        /// <summary>
        /// Nullable, so a link can apply without a specific screen name.
        /// </summary>
        public int? ScreenNameId { get; set; }

        public int DescriptionId { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime? BeginDate { get; set; }

        public DateTime? EndDate { get; set; }

        public long? FirstTournId { get; set; }

        public long? LastTournId { get; set; }

        public PoolFormula? PoolFormula { get; set; }

        public double Involvement { get; set; }

        public ScreenNameDTO ScreenName { get; set; }

        public TournamentDescriptionDTO Description { get; set; }

        public ContractTournDescDetailsDTO PoolContractDetails { get; set; }

        public ContractTournDescDetailsDTO ClosedPoolContractDetails { get; set; }

        public List<TournamentParticipationSetupDTO> ParticipationSetups { get; set; }
    }
}
