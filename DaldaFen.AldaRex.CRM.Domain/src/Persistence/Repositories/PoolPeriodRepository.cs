/*
 * Looks up pool periods, the per-room date ranges, either by moment or by id, and finds
 * neighbouring pools. Each query starts from the PoolPeriods set, optionally untracked, and passes
 * through IncludeProperties to add the eager loads the projections flags ask for before its filter
 * runs. The moment-based neighbour lookups first find the pool covering the moment through
 * GetCurrentPool, then look for the pool whose boundary lies exactly one millisecond away, so they
 * rely on periods being contiguous and non-overlapping. PokerStars, GGPoker and IPoker share the
 * PokerStars date columns, PartyPoker and Winamax have their own, and any other room throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Extensions;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PoolPeriodRepository : Repository<PoolPeriod>, IPoolPeriodRepository
    {
        public PoolPeriodRepository(SchoolDBContext context) : base(context)
        {
        }

        /// <summary>
        /// Cast with as, so this is null rather than throwing when the base Context is not a
        /// SchoolDBContext; every query below reads through it.
        /// </summary>
        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public IList<PoolPeriod> GetPoolPeriods(int fromPoolId,
            PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            IQueryable<PoolPeriod> poolPeriods = SchoolDBContext.PoolPeriods;
            
            poolPeriods = IncludeProperties(poolPeriods, projections);

            // The filter includes fromPoolId itself and applies no ordering, so list order is
            // whatever the database returns; a fromPoolId above every Id gives an empty list.
            return poolPeriods.Where(x => x.Id >= fromPoolId).ToList();
        }
        
        public PoolPeriod GetPreviousPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            // A pool covering the moment is a precondition: GetCurrentPool returns null otherwise,
            // and reading its begin date then throws. Only its dates are read, so it is fetched
            // without projections.
            var currentPool = GetCurrentPool(pokerRoom, dateTimeNow);

            IQueryable<PoolPeriod> poolPeriods = SchoolDBContext.PoolPeriods;
            
            poolPeriods = IncludeProperties(poolPeriods, projections);

            switch (pokerRoom)
            {
                case PokerRoomEnum.PokerStars:
                case PokerRoomEnum.GGPoker:
                case PokerRoomEnum.IPoker:
                    // The previous pool must end exactly one millisecond before the current one
                    // begins: a current begin of 00:00:00.000 matches an end of 23:59:59.999 the
                    // day before. A gap gives null, and two matches make SingleOrDefault throw.
                    var starsEndDate = currentPool.PokerStarsBeginDate.AddMilliseconds(-1);

                    return poolPeriods.SingleOrDefault(x => x.PokerStarsEndDate == starsEndDate);
                case PokerRoomEnum.PartyPoker:
                    var partyEndDate = currentPool.PartyPokerBeginDate.AddMilliseconds(-1);

                    return poolPeriods.SingleOrDefault(x => x.PartyPokerEndDate == partyEndDate);
                case PokerRoomEnum.Winamax:
                    var winamaxEndDate = currentPool.WinamaxBeginDate.AddMilliseconds(-1);

                    return poolPeriods.SingleOrDefault(x => x.WinamaxEndDate == winamaxEndDate);
                default:
                    throw new NotImplementedException(nameof(pokerRoom));
            }
        }

        public PoolPeriod GetCurrentPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            // Blocks on the async version; its ConfigureAwait(false) keeps the continuation off
            // the caller's synchronization context, so this wait does not deadlock under a
            // single-threaded context.
            return GetCurrentPoolAsync(pokerRoom, dateTimeNow, projections).GetAwaiter().GetResult();
        }

        public async Task<PoolPeriod> GetCurrentPoolAsync(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            // Without an explicit moment, the current UTC time is passed through UtcToEasternTime,
            // so a supplied dateTimeNow must be on the same clock as the stored dates.
            var dateTime = dateTimeNow ?? DateTime.UtcNow.UtcToEasternTime();

            IQueryable<PoolPeriod> poolPeriods = SchoolDBContext.PoolPeriods;
            
            poolPeriods = IncludeProperties(poolPeriods, projections);

            switch (pokerRoom)
            {
                case PokerRoomEnum.PokerStars:
                case PokerRoomEnum.GGPoker:
                case PokerRoomEnum.IPoker:
                    // Both bounds are inclusive, and with one millisecond between one pool's end
                    // and the next begin, a moment falls in at most one range. Returns null when
                    // none contains it.
                    return await poolPeriods.SingleOrDefaultAsync(x => x.PokerStarsBeginDate <= dateTime && x.PokerStarsEndDate >= dateTime).ConfigureAwait(false);
                case PokerRoomEnum.PartyPoker:
                    return await poolPeriods.SingleOrDefaultAsync(x => x.PartyPokerBeginDate <= dateTime && x.PartyPokerEndDate >= dateTime).ConfigureAwait(false);
                case PokerRoomEnum.Winamax:
                    return await poolPeriods.SingleOrDefaultAsync(x => x.WinamaxBeginDate <= dateTime && x.WinamaxEndDate >= dateTime).ConfigureAwait(false);
                default:
                    throw new NotImplementedException(nameof(pokerRoom));
            }
        }

        public PoolPeriod GetNextPool(PokerRoomEnum pokerRoom, DateTime? dateTimeNow = null, PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            var currentPool = GetCurrentPool(pokerRoom, dateTimeNow);

            IQueryable<PoolPeriod> poolPeriods = SchoolDBContext.PoolPeriods;
            
            poolPeriods = IncludeProperties(poolPeriods, projections);

            switch (pokerRoom)
            {
                case PokerRoomEnum.PokerStars:
                case PokerRoomEnum.GGPoker:
                case PokerRoomEnum.IPoker:
                    // The next pool must begin exactly one millisecond after the current one ends,
                    // for example an end of 23:59:59.999 matches a begin of 00:00:00.000.
                    // Otherwise null.
                    var starsEndDate = currentPool.PokerStarsEndDate.AddMilliseconds(1);

                    return poolPeriods.SingleOrDefault(x => x.PokerStarsBeginDate == starsEndDate);
                case PokerRoomEnum.PartyPoker:
                    var partyEndDate = currentPool.PartyPokerEndDate.AddMilliseconds(1);

                    return poolPeriods.SingleOrDefault(x => x.PartyPokerBeginDate == partyEndDate);
                case PokerRoomEnum.Winamax:
                    var winamaxEndDate = currentPool.WinamaxEndDate.AddMilliseconds(1);

                    return poolPeriods.SingleOrDefault(x => x.WinamaxBeginDate == winamaxEndDate);
                default:
                    throw new NotImplementedException(nameof(pokerRoom));
            }
        }

        public PoolPeriod GetPool(int poolId, bool asNotTracking = false,
            PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            return GetPoolAsync(poolId, asNotTracking, projections).GetAwaiter().GetResult();
        }

        public async Task<PoolPeriod> GetPoolAsync(int poolId, bool asNotTracking = false,
            PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            // Untracked entities are not watched by the context, so changes to them are not saved
            // through it; the default tracks them.
            IQueryable<PoolPeriod> poolPeriods = asNotTracking ? SchoolDBContext.PoolPeriods.AsNoTracking() : SchoolDBContext.PoolPeriods;

            poolPeriods = IncludeProperties(poolPeriods, projections);

            // Returns null when no pool has this Id.
            return await poolPeriods.FirstOrDefaultAsync(x => x.Id == poolId).ConfigureAwait(false);
        }

        public PoolPeriod GetNextPool(int poolId, bool asNotTracking = false,
            PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            IQueryable<PoolPeriod> poolPeriods = asNotTracking ? SchoolDBContext.PoolPeriods.AsNoTracking() : SchoolDBContext.PoolPeriods;

            poolPeriods = IncludeProperties(poolPeriods, projections);

            // Neighbour by id, not by room: among pools with a greater Id, the one with the
            // earliest PokerStars begin date wins. Null when no greater Id exists.
            return poolPeriods
                .Where(x => x.Id > poolId)
                .OrderBy(x => x.PokerStarsBeginDate)
                .FirstOrDefault();
        }

        public PoolPeriod GetPreviousPool(int poolId, bool asNotTracking = false,
            PoolPeriodProjections projections = PoolPeriodProjections.None)
        {
            IQueryable<PoolPeriod> poolPeriods = asNotTracking ? SchoolDBContext.PoolPeriods.AsNoTracking() : SchoolDBContext.PoolPeriods;

            poolPeriods = IncludeProperties(poolPeriods, projections);

            // Mirror of the id-based next lookup: among smaller Ids, the latest PokerStars begin
            // date wins; null when there are none.
            return poolPeriods
                .Where(x => x.Id < poolId)
                .OrderByDescending(x => x.PokerStarsBeginDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// Adds one eager load per flag set, so flags combine: IncludeSettings | IncludeResults
        /// loads both properties and None loads nothing. Callers apply it before the query
        /// executes.
        /// </summary>
        private IQueryable<PoolPeriod> IncludeProperties(IQueryable<PoolPeriod> poolPeriods, PoolPeriodProjections projections)
        {
            if (projections.HasFlag(PoolPeriodProjections.IncludeContracts))
            {
                poolPeriods = poolPeriods.Include(x => x.ContractsOld);
            }

            if (projections.HasFlag(PoolPeriodProjections.IncludeSettings))
            {
                poolPeriods = poolPeriods.Include(x => x.Settings);
            }

            if (projections.HasFlag(PoolPeriodProjections.IncludeResults))
            {
                poolPeriods = poolPeriods.Include(x => x.Result);
            }

            if (projections.HasFlag(PoolPeriodProjections.IncludeClosedResults))
            {
                poolPeriods = poolPeriods.Include(x => x.ClosedResult);
            }

            return poolPeriods;
        }
    }
}
