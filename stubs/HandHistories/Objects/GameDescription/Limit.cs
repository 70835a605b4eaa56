// Stand-in for the hand-history library's Limit (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    /// <summary>The blinds (and ante) of a hand.</summary>
    public class Limit
    {
        private Limit(decimal smallBlind, decimal bigBlind, Currency currency, decimal ante)
        {
            SmallBlind = smallBlind;
            BigBlind = bigBlind;
            Currency = currency;
            Ante = ante;
        }

        public decimal SmallBlind { get; }
        public decimal BigBlind { get; }
        public Currency Currency { get; }
        public decimal Ante { get; }

        public static Limit FromSmallBlindBigBlind(decimal smallBlind, decimal bigBlind, Currency currency, bool isAnteTable = false, decimal anteAmount = 0)
        {
            return new Limit(smallBlind, bigBlind, currency, isAnteTable ? anteAmount : 0);
        }
    }
}
