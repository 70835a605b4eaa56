/*
 * Represents a tournament buy-in split into prize pool and rake in one currency, with equality
 * over all three parts and two display formats.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TournamentBuyin
    {
        public decimal RakeValue { get; set; }
        public decimal PrizePoolValue { get; set; }
        public CurrencyEnum Currency { get; set; }


        public decimal TotalValue
        {
            get { return PrizePoolValue + RakeValue; }
        }

        /// <summary>
        /// Compares the split, not the total, so 9.5 + 0.5 and 9 + 1 in the same currency are
        /// different buy-ins.
        /// </summary>
        public override bool Equals(object obj)
        {
            var bayin = obj as TournamentBuyin;
            if (bayin == null) return false;
            return this.PrizePoolValue == bayin.PrizePoolValue &&
                   this.RakeValue == bayin.RakeValue &&
                   this.Currency == bayin.Currency;
        }

        /// <summary>
        /// Hashes the same three fields Equals compares, so equal buy-ins hash alike; unchecked
        /// lets the arithmetic wrap on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 269;
                result = (result * 47) + this.PrizePoolValue.GetHashCode();
                result = (result * 47) + this.RakeValue.GetHashCode();
                result = (result * 47) + this.Currency.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Shows the total with at most two decimals, for example a 9.5 pool and 0.5 rake in USD
        /// give "10$".
        /// </summary>
        public string ToShortString()
        {
            return string.Format("{0:0.##}{1}", PrizePoolValue + RakeValue, CurrencyDescription(Currency));
        }

        /// <summary>
        /// Shows both parts in the default decimal format, for example "9.5$ + 0.5$".
        /// </summary>
        public string ToLongString()
        {
            return string.Format("{0}{1} + {2}{3}", PrizePoolValue, CurrencyDescription(Currency), RakeValue, CurrencyDescription(Currency));
        }

        /// <summary>
        /// None and any unlisted currency both render as "?".
        /// </summary>
        private string CurrencyDescription(CurrencyEnum curr)
        {
            switch (curr)
            {
                case CurrencyEnum.None:
                    return "?";
                    
                case CurrencyEnum.USD:
                    return "$";
                    
                case CurrencyEnum.EUR:
                    return "€";
                    
                case CurrencyEnum.GBP:
                    return "£";
                    
                default:
                    return "?";
            }
        }
    }
}
