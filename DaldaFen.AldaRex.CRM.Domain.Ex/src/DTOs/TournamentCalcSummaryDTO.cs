/*
 * Calculated tournament totals, each nullable so a value can be absent: pool EV, pool net won, net
 * won, hyper EV and EV chips.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournamentCalcSummaryDTO
    {
        public decimal? PoolEV { get; set; }

        public decimal? PoolNW { get; set; }

        public decimal? NetWon { get; set; }

        public decimal? HyperEV { get; set; }

        public decimal? EvChips { get; set; }
    }
}
