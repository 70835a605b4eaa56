/*
 * Pool period lookups by id that read GlobalPoolContext.DbCache.PoolPeriods, so
 * GlobalPoolContext.Initialize must have run first; each returns null when no period matches.
 */
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.DataCache
{
    public static class DataExtensions
    {
        public static PoolPeriod GetPeriod(this IEnumerable<PoolPeriod> poolPeriods, int poolId)
        {
            return GlobalPoolContext.DbCache.PoolPeriods.FirstOrDefault(x => x.Id == poolId);
        }

        /// <summary>
        /// Among periods with a larger Id, returns the one with the earliest PokerStarsBeginDate.
        /// </summary>
        public static PoolPeriod GetNextPeriod(this IEnumerable<PoolPeriod> poolPeriods, int poolId)
        {
            return GlobalPoolContext.DbCache.PoolPeriods.Where(x => x.Id > poolId).OrderBy(x => x.PokerStarsBeginDate).FirstOrDefault();
        }

        /// <summary>
        /// Among periods with a smaller Id, returns the one with the latest PokerStarsBeginDate.
        /// </summary>
        public static PoolPeriod GetPreviousPeriod(this IEnumerable<PoolPeriod> poolPeriods, int poolId)
        {
            return GlobalPoolContext.DbCache.PoolPeriods.Where(x => x.Id < poolId).OrderByDescending(x => x.PokerStarsBeginDate).FirstOrDefault();
        }
    }
}
