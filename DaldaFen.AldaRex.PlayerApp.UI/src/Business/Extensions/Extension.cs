/*
 * Extension methods that convert between the hand-history parser's Currency and SiteName values,
 * the CRM domain's CurrencyEnum and PokerRoomEnum, and their text names, plus a loose string
 * comparison. Each converter is a single switch, and any input it does not list throws instead of
 * returning a default. Toward the domain, several regional sites collapse into one room. Toward
 * the parser, a room maps back only to its base site. The methods share no state and can be called
 * in any order.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions
{
    public static class Extension
    {
        /// <summary>
        /// Every mapping below throws ArgumentException for a value it does not list instead of
        /// falling back to a default.
        /// </summary>
        public static CurrencyEnum ToDomainCurrency(this Currency value)
        {
            // The parser's EURO member becomes EUR; e.g. Currency.EURO gives CurrencyEnum.EUR, and
            // ToParserCurrency turns that back into Currency.EURO, so the three listed currencies
            // survive a round trip.
            switch (value)
            {
                case Currency.USD:
                    return CurrencyEnum.USD;
                case Currency.EURO:
                    return CurrencyEnum.EUR;
                case Currency.GBP:
                    return CurrencyEnum.GBP;
                default:
                    // The text "value" is passed as the exception message, not as a parameter
                    // name, and the same holds for every converter here.
                    throw new ArgumentException("value");
            }
        }

        /// <summary>
        /// Accepts "EURO", while ToParserCurrency(string) accepts "EUR"; the two string forms are
        /// not interchangeable.
        /// </summary>
        public static CurrencyEnum ToDomainCurrency(this string value)
        {
            // A null string matches no case and falls to the default throw; matching is case
            // sensitive, so "usd" or "Euro" throw as well.
            switch (value)
            {
                case "USD":
                    return CurrencyEnum.USD;
                case "EURO":
                    return CurrencyEnum.EUR;
                case "GBP":
                    return CurrencyEnum.GBP;
                default:
                    throw new ArgumentException("value");
            }
        }

        public static Currency ToParserCurrency(this CurrencyEnum value)
        {
            switch (value)
            {
                case CurrencyEnum.USD:
                    return Currency.USD;
                case CurrencyEnum.EUR:
                    return Currency.EURO;
                case CurrencyEnum.GBP:
                    return Currency.GBP;
                default:
                    throw new ArgumentException("value");
            }
        }

        public static Currency ToParserCurrency(this string value)
        {
            // Case sensitive like the other string switches, so "eur" or a null value reaches the
            // default and throws.
            switch (value)
            {
                case "USD":
                    return Currency.USD;
                case "EUR":
                    return Currency.EURO;
                case "GBP":
                    return Currency.GBP;
                default:
                    throw new ArgumentException("value");
            }
        }

        /// <summary>
        /// Regional site variants collapse to one room, so converting back with ToParserSiteName
        /// gives only the base site, e.g. PokerStarsFr becomes PokerStars.
        /// </summary>
        public static PokerRoomEnum ToDomainPokerRoom(this SiteName value)
        {
            // Sites not listed here, whatever the SiteName enum else holds, reach the default and
            // throw.
            switch (value)
            {
                case SiteName.PartyPoker:
                case SiteName.PartyPokerEs:
                case SiteName.PartyPokerFr:
                case SiteName.PartyPokerIt:
                case SiteName.PartyPokerNJ:
                    return PokerRoomEnum.PartyPoker;
                case SiteName.PokerStars:
                case SiteName.PokerStarsEs:
                case SiteName.PokerStarsFr:
                case SiteName.PokerStarsIt:
                    return PokerRoomEnum.PokerStars;
                case SiteName.Winamax:
                    return PokerRoomEnum.Winamax;
                case SiteName.GGPoker:
                    return PokerRoomEnum.GGPoker;
                case SiteName.IPoker:
                case SiteName.IPokerFr:
                case SiteName.IPokerIt:
                case SiteName.IPokerEs:
                    return PokerRoomEnum.IPoker;
                default:
                    throw new ArgumentException("value");
            }
        }

        /// <summary>
        /// Matching is exact and case sensitive except for the two spellings of IPoker; the
        /// GGPoker entry only matches the text "GGPokerok".
        /// </summary>
        public static PokerRoomEnum ToDomainPokerRoom(this string value)
        {
            // A null string falls to the default and throws; "GGPoker" without the suffix throws
            // too.
            switch (value)
            {
                case "PartyPoker":
                case "PartyPokerEs":
                case "PartyPokerFr":
                case "PartyPokerIt":
                case "PartyPokerNJ":
                    return PokerRoomEnum.PartyPoker;
                case "PokerStars":
                case "PokerStarsEs":
                case "PokerStarsFr":
                case "PokerStarsIt":
                    return PokerRoomEnum.PokerStars;
                case "Winamax":
                    return PokerRoomEnum.Winamax;
                case "GGPokerok":
                    return PokerRoomEnum.GGPoker;
                case "IPoker":
                case "iPoker":
                    return PokerRoomEnum.IPoker;
                default:
                    throw new ArgumentException("value");
            }
        }

        public static SiteName ToParserSiteName(this PokerRoomEnum value)
        {
            // Each room yields its base site, so no regional SiteName such as PartyPokerNJ can
            // come out of this method.
            switch (value)
            {
                case PokerRoomEnum.PartyPoker:
                    return SiteName.PartyPoker;
                case PokerRoomEnum.PokerStars:
                    return SiteName.PokerStars;
                case PokerRoomEnum.Winamax:
                    return SiteName.Winamax;
                case PokerRoomEnum.GGPoker:
                    return SiteName.GGPoker;
                case PokerRoomEnum.IPoker:
                    return SiteName.IPoker;
                default:
                    throw new ArgumentException("value");
            }

        }

        public static SiteName ToParserSiteName(this string value)
        {
            switch (value)
            {
                case "PartyPoker":
                    return SiteName.PartyPoker;
                case "PokerStars":
                    return SiteName.PokerStars;
                case "Winamax":
                    return SiteName.Winamax;
                case "GGPokerok":
                    return SiteName.GGPoker;
                case "IPoker":
                case "iPoker":
                    return SiteName.IPoker;
                default:
                    throw new ArgumentException("value");
            }
        }

        /// <summary>
        /// ToLower follows the current culture. Trace: " USD " and "usd" both reduce to "usd", so
        /// the result is true, while "USD" against "EUR" gives false.
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            // A null or empty value on either side gives false, even when both are empty;
            // otherwise surrounding whitespace and case are ignored.
            return !string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(other) && value.Trim().ToLower() == other.Trim().ToLower();
        }
    }
}
