using HandHistories.Objects.GameDescription;
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public static class HandHistoryParserExtensions
    {
        /// <summary>
        /// Several parser sites map to a room of a different name, for example the Microgaming and
        /// network sites to pokerstars and the PokerStars France and Italy sites to fulltilt. Any
        /// site not listed throws instead of falling back to a default.
        /// </summary>
        public static PokerRoomEnum ToDomain(this SiteName value)
        {
            switch (value)
            {
                case SiteName.TigerGaming:
                case SiteName.Microgaming:
                case SiteName.Microgaming2:
                case SiteName.WinningPokerNetwork:
                    return PokerRoomEnum.pokerstars;
                case SiteName.Full:
                case SiteName.FullTilt:
                case SiteName.PokerTracker:
                case SiteName.PokerStarsFr:
                case SiteName.PokerStarsIt:
                    return PokerRoomEnum.fulltilt;
                case SiteName.PokerTournev2:
                    return PokerRoomEnum.tournev2;
                case SiteName.GgPoker:
                    return PokerRoomEnum.ggpoker;
                case SiteName.IPoker:
                case SiteName.PartyPokerNetwork:
                case SiteName.PartyPokerNetworkLive:
                case SiteName.DoylesRoomComAndAg:
                    return PokerRoomEnum.partypoker;
                default:
                    throw new NotImplementedException("Not implemented domain poker room.");
            }
        }

        /// <summary>
        /// Only tournaments are accepted, and every tournament is recorded as holdem whatever
        /// variant the hand history names.
        /// </summary>
        public static PokerGameEnum ToDomainGame(this GameType value)
        {
            switch (value)
            {
                case GameType.Tournament:
                    return PokerGameEnum.holdem;
                default:
                    throw new NotImplementedException("Not implemented domain poker game.");
            }
        }

        /// <summary>
        /// Every tournament is recorded as limit here, whatever betting structure the hand history
        /// shows.
        /// </summary>
        public static PokerLimitEnum ToDomainLimit(this GameType value)
        {
            switch (value)
            {
                case GameType.Tournament:
                    return PokerLimitEnum.limit;
                default:
                    throw new NotImplementedException("Not implemented domain poker limit.");
            }
        }

        /// <summary>
        /// Only multi-table events convert, and they become reg. Sit-and-go or other formats throw.
        /// </summary>
        public static TournamentTypeEnum ToDomain(this PokerFormat value)
        {
            switch (value)
            {
                case PokerFormat.MultiTable:
                    return TournamentTypeEnum.reg;
                default:
                    throw new NotImplementedException("Not implemented domain tourn type.");
            }
        }

        /// <summary>
        /// Only USD and tournament chips map. Any other currency throws, so a hand history in
        /// another currency stops the import.
        /// </summary>
        public static CurrencyEnum ToDomain(this Currency value)
        {
            switch (value)
            {
                case Currency.USD:
                    return CurrencyEnum.USD;
                case Currency.Tournament:
                    return CurrencyEnum.T;
                default:
                    throw new NotImplementedException("Not implemented domain currency.");
            }
        }

        /// <summary>
        /// This is the inverse of the Currency mapping above, and it must stay in step with it.
        /// </summary>
        public static Currency FromDomain(this CurrencyEnum value)
        {
            switch (value)
            {
                case CurrencyEnum.USD:
                    return Currency.USD;
                case CurrencyEnum.T:
                    return Currency.Tournament;
                default:
                    throw new NotImplementedException("Not implemented currency.");
            }
        }

        /// <summary>
        /// The total buy-in is not copied across. Only the prize-pool part and the rake are taken,
        /// and the domain type is left to combine them.
        /// </summary>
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
