// Stand-in for the hand-history library's Buyin (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    /// <summary>A tournament buy-in split into prize-pool part, rake and (knockouts) bounty part.</summary>
    public class Buyin
    {
        private Buyin(decimal prizePoolValue, decimal rake, Currency currency, decimal knockoutValue)
        {
            PrizePoolValue = prizePoolValue;
            Rake = rake;
            Currency = currency;
            KnockoutValue = knockoutValue;
        }

        public decimal PrizePoolValue { get; }
        public decimal Rake { get; }
        public Currency Currency { get; }
        public decimal KnockoutValue { get; }

        public static Buyin FromBuyinRake(decimal prizePoolValue, decimal rake, Currency currency, bool isKnockout = false, decimal knockoutValue = 0, bool isProgressiveKnockout = false)
        {
            return new Buyin(prizePoolValue, rake, currency, isKnockout ? knockoutValue : 0);
        }

        public decimal TotalBuyin()
        {
            return PrizePoolValue + Rake + KnockoutValue;
        }

        public Buyin Duplicate()
        {
            return new Buyin(PrizePoolValue, Rake, Currency, KnockoutValue);
        }

        public override bool Equals(object obj)
        {
            return obj is Buyin other && other.PrizePoolValue == PrizePoolValue && other.Rake == Rake
                && other.Currency == Currency && other.KnockoutValue == KnockoutValue;
        }

        public override int GetHashCode()
        {
            return (PrizePoolValue, Rake, Currency, KnockoutValue).GetHashCode();
        }
    }
}
