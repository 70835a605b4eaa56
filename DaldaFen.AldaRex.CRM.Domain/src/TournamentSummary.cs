/*
 * Holds a tournament's results: chip, EV and money figures, hands, buy-ins and verification level,
 * plus AllCalcSummary and ReliableCalcSummary, between which GetResult picks.
 */
using System;


namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TournamentSummary
    {
        public TournamentSummary()
        {
            // New summaries start at High verification with both calculation summaries created.
            HHCalcVerification = VerificationEnum.High;
            AllCalcSummary = new TournamentCalcSummary();
            ReliableCalcSummary = new TournamentCalcSummary();
        }

        public decimal? ChipEvWon { get; set; }
        public decimal? HyperEvWon { get; set; }
        public decimal? HyperEvWonWithTopJack { get; set; }
        public decimal? HyperEvWonCustom { get; set; }
        public decimal MoneyNetWon { get; set; }
        public decimal MoneyNetWonCustom { get; set; }
        public decimal? ChipNetWonShowdown { get; set; }
        public decimal? ChipNetWonNoShowdown { get; set; }
        public decimal? WinamaxJackpotEvWon { get; set; }
        public decimal? WinamaxJackpotNetWon { get; set; }
        public decimal Buyins { get; set; }
        public int Hands { get; set; }
        public Int32? AlgorithmMode { get; set; }
        public VerificationEnum HHCalcVerification { get; set; }
        public TournamentCalcSummary AllCalcSummary { get; set; }
        public TournamentCalcSummary ReliableCalcSummary { get; set; }

        /// <summary>
        /// Lifted decimal addition gives null if either part is null: 300 and -50 give 250, but
        /// null and 20 give null.
        /// </summary>
        public decimal? ChipNetWon
        {
            get
            {
                var result = ChipNetWonShowdown + ChipNetWonNoShowdown;
                return result;
            }
        }

        /// <summary>
        /// Only Reliable selects ReliableCalcSummary; every other filter value returns
        /// AllCalcSummary.
        /// </summary>
        public TournamentCalcSummary GetResult(ReliableFilterEnum reliable)
        {
            switch (reliable)
            {
                case ReliableFilterEnum.Reliable:
                    return ReliableCalcSummary;
                    
                default:
                    return AllCalcSummary;
            }
        }
    }
}
