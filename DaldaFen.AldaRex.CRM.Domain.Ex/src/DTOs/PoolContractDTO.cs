/*
 * Ties a user's contract to an optional pool period and lists the tournament descriptions it
 * covers.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class PoolContractDTO
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// Nullable, so a contract can exist without a pool.
        /// </summary>
        public int? PoolId { get; set; }

        public PoolPeriodDTO Pool { get; set; }

        public List<ContractTournDescriptionDTO> Tournaments { get; set; }
    }
}
