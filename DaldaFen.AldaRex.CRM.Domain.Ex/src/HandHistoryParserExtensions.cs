/*
 * Converts hand-history parser enums and buy-in objects into the domain's poker room, game, limit,
 * tournament type, currency and buy-in types, and converts currency back the other way. Each
 * switch accepts only its listed values and throws NotImplementedException for any other, so
 * unsupported input stops the conversion instead of yielding a default.
 */
using HandHistories.Objects.GameDescription;
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public static class HandHistoryParserExtensions
    {
        public static PokerRoomEnum ToDomain(this SiteName value)
        {
            switch (value)
            {
                // Every site in this group and the next resolves to PokerStars, so after
                // conversion their hands cannot be told apart by room.
                case SiteName.PokerStars:
                case SiteName.TigerGaming:
                case SiteName.Microgaming:
                case SiteName.Microgaming2:
                case SiteName.Winning:
                    return PokerRoomEnum.PokerStars;
                case SiteName.Full:
                case SiteName.FullTilt:
                case SiteName.PokerTracker:
                case SiteName.PokerStarsFr:
                case SiteName.PokerStarsIt:
                    return PokerRoomEnum.PokerStars;
                // Both Winamax and PokerTournev2 map to the Winamax room.
                case SiteName.Winamax:
                case SiteName.PokerTournev2:
                    return PokerRoomEnum.Winamax;
                case SiteName.GGPoker:
                    return PokerRoomEnum.GGPoker;
                case SiteName.IPoker:
                    return PokerRoomEnum.IPoker;
                // The three Party network site names collapse into PartyPoker.
                case SiteName.PartyPokerNetwork:
                case SiteName.PartyPokerNetworkLive:
                case SiteName.DoylesRoomComAndAg:
                    return PokerRoomEnum.PartyPoker;
                default:
                    throw new NotImplementedException("Not implemented domain poker room.");
            }
        }

        public static PokerGameEnum ToDomainGame(this GameType value)
        {
            switch (value)
            {
                case GameType.NoLimitHoldem:
                    return PokerGameEnum.Holdem;
                default:
                    throw new NotImplementedException("Not implemented domain poker game.");
            }
        }

        public static PokerLimitEnum ToDomainLimit(this GameType value)
        {
            switch (value)
            {
                case GameType.NoLimitHoldem:
                    return PokerLimitEnum.NoLimit;
                default:
                    throw new NotImplementedException("Not implemented domain poker limit.");
            }
        }

        public static TournamentTypeEnum ToDomain(this PokerFormat value)
        {
            switch (value)
            {
                // MultiTable is the only accepted parser format, and it becomes STT; any other
                // format throws.
                case PokerFormat.MultiTable:
                    return TournamentTypeEnum.STT;
                default:
                    throw new NotImplementedException("Not implemented domain tourn type.");
            }
        }

        /// <summary>
        /// Only USD, euro and tournament chips map. Any other currency throws, so a hand history
        /// in another currency stops the import.
        /// </summary>
        public static CurrencyEnum ToDomain(this Currency value)
        {
            switch (value)
            {
                case Currency.USD:
                    return CurrencyEnum.USD;
                case Currency.EURO:
                    return CurrencyEnum.EUR;
                case Currency.CHIPS:
                    return CurrencyEnum.CHP;
                default:
                    throw new NotImplementedException("Not implemented domain currency.");
            }
        }

        public static Currency FromDomain(this CurrencyEnum value)
        {
            switch (value)
            {
                case CurrencyEnum.USD:
                    return Currency.USD;
                case CurrencyEnum.EUR:
                    return Currency.EURO;
                case CurrencyEnum.CHP:
                    return Currency.CHIPS;
                default:
                    throw new NotImplementedException("Not implemented currency.");
            }
        }

        public static TournamentBuyin ToDomain(this Buyin value)
        {
            return new TournamentBuyin
            {
                Currency = value.Currency.ToDomain(),
                PrizePoolValue = value.PrizePoolValue,
                RakeValue = value.Rake
            };
        }
    }
}
