/*
 * Groups five nullable figures: pool EV and net won, hyper EV, net won and chip EV.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TournamentCalcSummary
    {
        public decimal? PoolEV { get; set; }
        public decimal? PoolNW { get; set; }
        public decimal? HyperEV { get; set; }
        public decimal? NetWon { get; set; }
        public decimal? EvChips { get; set; }
    }
}
