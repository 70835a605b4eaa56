// Stand-in for the hand-history library's Winnings (HandHistories.Objects.Players).
using HandHistories.Objects.GameDescription;

namespace HandHistories.Objects.Players
{
    /// <summary>What a player won in a tournament.</summary>
    public class Winnings
    {
        /// <summary>For serializers filling the web hand model.</summary>
        public Winnings()
        {
        }

        public Winnings(decimal amount, Currency currency)
        {
            Amount = amount;
            Currency = currency;
        }

        public decimal Amount { get; set; }
        public Currency Currency { get; set; }
    }
}
