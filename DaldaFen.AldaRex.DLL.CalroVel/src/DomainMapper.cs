/*
 * Translates between the hand-history parser's currency, buy-in and site enums and the CRM
 * domain's CurrencyEnum, TournamentBuyin and PokerRoomEnum. Each conversion is a plain switch.
 * Currency conversions and conversions toward the parser's site enum throw ArgumentException on
 * unmapped input, while site-to-room conversion falls back to PokerRoomEnum.None. The buy-in
 * mappers reuse the currency mappers, so a buy-in in an unmapped currency fails the same way.
 * Round trips are not always identity, because several sites collapse into one room and each room
 * maps back to a single site.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain;

namespace DaldaFen.AldaRex.DLL.CalroVel
{
    public static class DomainMapper
    {
        /// <summary>
        /// Only USD, EURO and CHIPS have domain counterparts, and every other parser currency
        /// throws. The string passed to ArgumentException is its message, so the message reads just
        /// "currency" rather than naming a parameter.
        /// </summary>
        public static CurrencyEnum GetDomainCurrency(HandHistories.Objects.GameDescription.Currency currency)
        {
            switch (currency)
            {
                case HandHistories.Objects.GameDescription.Currency.USD:
                    return CurrencyEnum.USD;
                case HandHistories.Objects.GameDescription.Currency.EURO:
                    return CurrencyEnum.EUR;
                case HandHistories.Objects.GameDescription.Currency.CHIPS:
                    return CurrencyEnum.CHP;
                default:
                    throw new ArgumentException(nameof(currency));
            }
        }

        /// <summary>
        /// Integer codes of CurrencyEnum USD, EUR and CHP map to USD, EURO and CHIPS; any other value throws.
        /// </summary>
        public static HandHistories.Objects.GameDescription.Currency GetHHParserCurrency(int currency)
        {
            // Returns the same parser currency as the CurrencyEnum overload below for each of the
            // three accepted values.
            switch (currency)
            {
                case 1:
                    return HandHistories.Objects.GameDescription.Currency.USD;
                case 2:
                    return HandHistories.Objects.GameDescription.Currency.EURO;
                // This case is written as a cast of CurrencyEnum.CHP, so it follows that member's
                // value if the enum changes, unlike the two literal cases above.
                case (int)CurrencyEnum.CHP:
                    return HandHistories.Objects.GameDescription.Currency.CHIPS;
                default:
                    throw new ArgumentException(nameof(currency));
            }
        }

        /// <summary>
        /// Extension form of the integer overload. A call with a CurrencyEnum argument, as in
        /// GetHHBuyin, binds here because an enum value has no implicit conversion to int.
        /// </summary>
        public static HandHistories.Objects.GameDescription.Currency GetHHParserCurrency(this CurrencyEnum currency)
        {
            switch (currency)
            {
                case CurrencyEnum.USD:
                    return HandHistories.Objects.GameDescription.Currency.USD;
                case CurrencyEnum.EUR:
                    return HandHistories.Objects.GameDescription.Currency.EURO;
                case CurrencyEnum.CHP:
                    return HandHistories.Objects.GameDescription.Currency.CHIPS;
                default:
                    throw new ArgumentException(nameof(currency));
            }
        }

        /// <summary>
        /// Rake and prize pool are copied unchanged and only the currency is converted, so an
        /// unmapped parser currency makes the whole conversion throw.
        /// </summary>
        public static TournamentBuyin GetDomainTournamentBuyin(HandHistories.Objects.GameDescription.Buyin buyin)
        {
            return new TournamentBuyin
            {
                RakeValue = buyin.Rake,
                PrizePoolValue = buyin.PrizePoolValue,
                Currency = GetDomainCurrency(buyin.Currency)
            };
        }

        /// <summary>
        /// Reverse of GetDomainTournamentBuyin. buyin.Currency holds a CurrencyEnum, so the
        /// extension overload handles it and throws for anything beyond USD, EUR and CHP.
        /// </summary>
        public static HandHistories.Objects.GameDescription.Buyin GetHHBuyin(TournamentBuyin buyin)
        {
            var currency = GetHHParserCurrency(buyin.Currency);
            // Builds the buy-in from prize pool and rake, with false, 0, false for the remaining
            // arguments.
            return HandHistories.Objects.GameDescription.Buyin.FromBuyinRake(buyin.PrizePoolValue, buyin.RakeValue,
                currency, false, 0, false);
        }

        /// <summary>
        /// Several parser sites collapse onto one room; for example, Bodog, Coral and Winning all
        /// become WPN. Sites not listed leave result at None instead of throwing, so None marks an
        /// unsupported site.
        /// </summary>
        public static PokerRoomEnum ConvertToPokerRoomEmun(HandHistories.Objects.GameDescription.SiteName siteName)
        {
            var result = PokerRoomEnum.None;

            switch (siteName)
            {
                case HandHistories.Objects.GameDescription.SiteName.Bodog:
                case HandHistories.Objects.GameDescription.SiteName.Coral:
                case HandHistories.Objects.GameDescription.SiteName.FiftyDotCom:
                case HandHistories.Objects.GameDescription.SiteName.Parimatch:
                case HandHistories.Objects.GameDescription.SiteName.Winning:
                    result = PokerRoomEnum.WPN;
                    break;
                case HandHistories.Objects.GameDescription.SiteName.IPoker:
                case HandHistories.Objects.GameDescription.SiteName.Microgaming:
                case HandHistories.Objects.GameDescription.SiteName.PacificPoker:
                case HandHistories.Objects.GameDescription.SiteName.TitanPoker:
                    result = PokerRoomEnum.IPoker;
                    break;
                case HandHistories.Objects.GameDescription.SiteName.PartyPoker:
                    result = PokerRoomEnum.PartyPoker;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each room maps back to one representative site, so a round trip can lose the site: Bodog
        /// → WPN → Winning, and TitanPoker → IPoker → IPoker. None and any unlisted room throw.
        /// </summary>
        public static HandHistories.Objects.GameDescription.SiteName ConvertToSiteNameEnum(PokerRoomEnum pokerroom)
        {
            switch (pokerroom)
            {
                case PokerRoomEnum.WPN:
                    return HandHistories.Objects.GameDescription.SiteName.Winning;
                case PokerRoomEnum.IPoker:
                    return HandHistories.Objects.GameDescription.SiteName.IPoker;
                case PokerRoomEnum.PartyPoker:
                    return HandHistories.Objects.GameDescription.SiteName.PartyPoker;
                default:
                    throw new ArgumentException(nameof(pokerroom));
            }
        }

        /// <summary>
        /// Integer form of the overload above. Its cases are casts of the PokerRoomEnum members, so
        /// the same three rooms are accepted and anything else throws.
        /// </summary>
        public static HandHistories.Objects.GameDescription.SiteName ConvertToSiteNameEnum(int pokerroom)
        {
            switch (pokerroom)
            {
                case (int)PokerRoomEnum.WPN:
                    return HandHistories.Objects.GameDescription.SiteName.Winning;
                case (int)PokerRoomEnum.IPoker:
                    return HandHistories.Objects.GameDescription.SiteName.IPoker;
                case (int)PokerRoomEnum.PartyPoker:
                    return HandHistories.Objects.GameDescription.SiteName.PartyPoker;
                default:
                    throw new ArgumentException(nameof(pokerroom));
            }
        }
    }
}
