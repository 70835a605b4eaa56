/*
 * Holds totals for a contract's tournament description: a game count, chip EV won, two custom
 * EV-deal values and buy-ins.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class ContractTournDescDetailsDTO
    {
        public int GamesCount { get; set; }

        public decimal ChipEvWon { get; set; }

        public decimal EvDealHyperEvWonCustom { get; set; }

        public decimal EvDealMoneyNetWonCustom { get; set; }

        public decimal Buyins { get; set; }

        public ContractTournDescDetailsDTO() { }
    }
}
