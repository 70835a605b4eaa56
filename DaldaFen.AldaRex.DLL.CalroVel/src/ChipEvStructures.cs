/*
 * Plain data carriers for the chip-EV calculation: result structs returned to callers, a
 * per-player summary built from the hand's actions, and pot layers built from those summaries.
 */
using HandHistories.Objects.Cards;
using HandHistories.Objects.Players;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.DLL.CalroVel
{
    public struct ChipEvResult
    {
        public decimal ChipEvWon { get; set; }
        public decimal ChipNetWon { get; set; }
        public bool WentToShowdown { get; set; }
    }

    public struct EquityResult
    {
        public decimal NetChipEv { get; set; }
        public double Equity { get; set; }
    }

    public class HandSummary
    {
        public HandSummary()
        {
            WonPots = new List<int>();
        }

        public Player Player { get; set; }
        /// <summary>
        /// Zero means no hole cards were parsed, and the calculator then falls back to net chips or
        /// throws.
        /// </summary>
        public ulong HandMask { get; set; }
        public bool SawShowdown { get; set; }
        public Street AllInStreet { get; set; }
        public bool IsAllIn { get; set; }
        public bool Folded { get; set; }
        public decimal ChipsNetWon { get; set; }
        /// <summary>
        /// Total chips the player put in. Pot splitting subtracts from this in place, so it reads
        /// zero after the pots are built.
        /// </summary>
        public decimal ChipsOnTable { get; set; }
        public List<int> WonPots { get; set; }
        public decimal ShortAllInSize { get; set; }
        public bool ShortAllIn{ get; set; }
    }

    public class HandPot
    {
        public HandPot()
        {
            Players = new List<HandSummary>();
        }

        public int Number { get; set; }
        public decimal TotalSize { get; set; }
        /// <summary>
        /// Contribution of the player whose all-in closed this layer, or of the last player scanned
        /// when none did; it also serves as the hero's own stake when net EV is computed.
        /// </summary>
        public decimal SinglePlayerShare { get; set; }
        /// <summary>
        /// Only contestants who reached showdown without folding.
        /// </summary>
        public List<HandSummary> Players { get; set; }
        public ulong AllInBoardMask { get; set; }
    }
}
