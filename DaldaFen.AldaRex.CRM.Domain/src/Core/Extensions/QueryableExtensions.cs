using System;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Extensions
{
    /// <summary>
    /// Query filters shared by the repositories. A null bound leaves that side of a range open.
    /// </summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// Tournaments registered within [beginDate, endDate].
        /// </summary>
        public static IQueryable<Tournament> WithinDateRange(this IQueryable<Tournament> query, DateTime beginDate, DateTime endDate)
        {
            return query.Where(x => x.DateTimeRegister >= beginDate && x.DateTimeRegister <= endDate);
        }

        public static IQueryable<Tournament> WithinNumberRange(this IQueryable<Tournament> query, long? fromNumber, long? toNumber)
        {
            query = fromNumber.HasValue ? query.Where(x => x.Number >= fromNumber.Value) : query;
            return toNumber.HasValue ? query.Where(x => x.Number <= toNumber.Value) : query;
        }

        /// <summary>
        /// Same rules as FindDescription, in SQL: room and game parameters, and the total buy-in
        /// (the rake split depends on the multiplier setups); the starting stack is not compared
        /// for GGPoker.
        /// </summary>
        public static IQueryable<Tournament> WithDescription(this IQueryable<Tournament> query, TournamentDescription des)
        {
            query = query.Where(x => x.ScreenName.PokerRoom == des.PokerRoom
                && x.PokerLimit == des.PokerLimit
                && x.PokerGame == des.PokerGame
                && x.TableSize == des.TableSize
                && x.Flags == des.Flags
                && x.Speed == des.Speed
                && x.Type == des.Type
                && x.Buyin.Currency == des.BuyinCurrency
                && x.Buyin.PrizePoolValue + x.Buyin.RakeValue == des.BuyinTotalValue);
            return des.PokerRoom == PokerRoomEnum.GGPoker ? query : query.Where(x => x.StartingStackSize == des.StartingStackSize);
        }

        public static IQueryable<Tournament> WithBuyin(this IQueryable<Tournament> query, TournamentBuyin buyin)
        {
            return query.Where(x => x.Buyin.PrizePoolValue == buyin.PrizePoolValue && x.Buyin.RakeValue == buyin.RakeValue && x.Buyin.Currency == buyin.Currency);
        }

        /// <summary>
        /// Keeps at most `last` tournaments, taken by Number ascending as the buy-in list overload
        /// of GetScreenNameTournaments does; null keeps all.
        /// </summary>
        public static IQueryable<Tournament> Last(this IQueryable<Tournament> query, int? last)
        {
            return last.HasValue ? query.OrderBy(x => x.Number).Take(last.Value) : query;
        }

        /// <summary>
        /// Transactions dated (TransDate) within [beginDate, endDate].
        /// </summary>
        public static IQueryable<Transaction> WithinDateRange(this IQueryable<Transaction> query, DateTime? beginDate, DateTime? endDate)
        {
            query = beginDate.HasValue ? query.Where(x => x.TransDate >= beginDate.Value) : query;
            return endDate.HasValue ? query.Where(x => x.TransDate <= endDate.Value) : query;
        }
    }
}
