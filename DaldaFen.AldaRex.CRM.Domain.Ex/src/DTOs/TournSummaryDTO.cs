/*
 * Collects a tournament's results: nullable chip, EV and money figures, a hand count and buy-ins,
 * plus two calculation summaries.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournSummaryDTO
    {
        public decimal? ChipEvWon { get; set; }

        public decimal? HyperEvWon { get; set; }

        public decimal? MoneyNetWon { get; set; }
        public decimal? ChipNetWonShowdown { get; set; }
        public decimal? ChipNetWonNoShowdown { get; set; }
        public decimal? HyperEvWonCustom { get; set; }
        public decimal? MoneyNetWonCustom { get; set; }
        public decimal? HyperEvWonWithTopJack { get; set; }
        public int Hands { get; set; }
        public decimal Buyins { get; set; }

        /// <summary>
        /// One summary covers all calculations and the other only the reliable ones; either can be
        /// null if never assigned.
        /// </summary>
        public TournamentCalcSummaryDTO AllCalcSummary { get; set; }
        public TournamentCalcSummaryDTO ReliableCalcSummary { get; set; }
    }
}
