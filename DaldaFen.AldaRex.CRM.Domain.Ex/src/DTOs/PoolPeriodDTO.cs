/*
 * A named pool period with separate begin and end dates for each of three poker rooms, its
 * settings, and two results.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class PoolPeriodDTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DateTime PokerStarsBeginDate { get; set; }

        public DateTime PokerStarsEndDate { get; set; }

        public DateTime PartyPokerBeginDate { get; set; }

        public DateTime PartyPokerEndDate { get; set; }

        public DateTime WinamaxBeginDate { get; set; }

        public DateTime WinamaxEndDate { get; set; }

        public PoolPeriodSettingsDTO Settings { get; set; }

        /// <summary>
        /// Result and ClosedResult share one type, matching the open/closed pairing of details in
        /// ContractTournDescriptionDTO.
        /// </summary>
        public PoolPeriodResultDTO Result { get; set; }

        public PoolPeriodResultDTO ClosedResult { get; set; }
    }
}
