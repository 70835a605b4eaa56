// Stand-in for the hand-history library's TournSummary (HandHistories.Objects.Tournament).
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Players;

namespace HandHistories.Objects.Tournament
{
    /// <summary>A tournament summary: buy-in, prize pool and each listed player's winnings.</summary>
    public class TournSummary
    {
        public long TournId { get; set; }
        public Buyin Buyin { get; set; }
        public decimal PrizePoolAmount { get; set; }
        public PlayerList Players { get; set; } = new PlayerList();
    }
}
