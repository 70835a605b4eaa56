/*
 * Extends the generic repository for pool periods with lookups of one pool by id, its next and
 * previous pools, a list of pools starting from a given id, and the current, previous or next pool
 * of a poker room at a point in time. Every lookup takes a PoolPeriodProjections value, defaulting
 * to None, and both the id lookup and the current-pool lookup also come in a Task-returning form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPoolPeriodRepository : IRepository<PoolPeriod>
    {
        PoolPeriod GetPool(int poolId, bool asNotTracking = false, PoolPeriodProjections projections = PoolPeriodProjections.None);

        Task<PoolPeriod> GetPoolAsync(int poolId, bool asNotTracking = false, PoolPeriodProjections projections = PoolPeriodProjections.None);

        /// <summary>
        /// GetNextPool and GetPreviousPool are overloaded: an int first argument selects the
        /// pool-id form, a PokerRoomEnum first argument the room-and-time form.
        /// </summary>
        PoolPeriod GetNextPool(int poolId, bool asNotTracking = false, PoolPeriodProjections projections = PoolPeriodProjections.None);

        PoolPeriod GetPreviousPool(int poolId, bool asNotTracking = false, PoolPeriodProjections projections = PoolPeriodProjections.None);

        /// <summary>
        /// Returns an IList rather than a single pool, and unlike the other lookups takes no
        /// asNotTracking flag.
        /// </summary>
        IList<PoolPeriod> GetPoolPeriods(int fromPoolId, PoolPeriodProjections projections = PoolPeriodProjections.None);

        /// <summary>
        /// dateTimeNow is nullable and defaults to null, so callers may omit it.
        /// </summary>
        PoolPeriod GetCurrentPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None);

        Task<PoolPeriod> GetCurrentPoolAsync(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None);

        PoolPeriod GetPreviousPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None);

        PoolPeriod GetNextPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None);
    }
}
