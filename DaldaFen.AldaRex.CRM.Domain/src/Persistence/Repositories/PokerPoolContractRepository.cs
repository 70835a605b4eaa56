/*
 * Loads pool contracts filtered by date overlap, by pool and user, by player with optional pool
 * range, by pool, or by deferred transaction, optionally untracked and with related user, deferral
 * and tournament data eagerly loaded. The synchronous and asynchronous player queries build the
 * same query; when nested objects are requested they fetch matching PoolPeriod rows in a second
 * query and set each contract's Pool in memory. Every method materializes its results into a list
 * before returning.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    /// Repository for pool contracts; every query runs against the shared SchoolDBContext passed
    /// to the base repository.
    /// </summary>
    public class PokerPoolContractRepository : Repository<PokerPoolContract>, IPokerPoolContractRepository
    {
        public PokerPoolContractRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        /// <summary>
        /// Returns tracked contracts whose span overlaps beginDate to endDate, both ends inclusive,
        /// with User and each tournament's Description loaded; no EndDate means open-ended.
        /// Example: a contract from Jan 10 to Feb 5 checked against Feb 1 to Feb 28 passes, since
        /// Jan 10 &lt;= Feb 28 and Feb 1 &lt;= Feb 5; one ending Jan 31 fails the second test.
        /// </summary>
        public IEnumerable<PokerPoolContract> GetContracts(DateTime beginDate, DateTime endDate)
        {
            return SchoolDBContext.PokerPoolContracts
                    .Include(x => x.User)
                    .Include(x => x.Tournaments.Select(z => z.Description))
                    .Where(x => x.BeginDate <= endDate && (!x.EndDate.HasValue || (x.EndDate.HasValue && beginDate <= x.EndDate)))
                    .ToList();
        }

        /// <summary>
        /// A user can hold several contracts in one pool, so all are returned; untracked results
        /// are not saved by a later SaveChanges.
        /// </summary>
        public IEnumerable<PokerPoolContract> GetContracts(int poolId, int userId, bool asNotTracking = false)
        {
            IQueryable<PokerPoolContract> retValue = SchoolDBContext.PokerPoolContracts
                .Where(x => x.PoolId == poolId && x.UserId == userId);

            retValue = asNotTracking ? retValue.AsNoTracking() : retValue;

            return retValue.ToList();
        }

        /// <summary>
        /// Limits PoolId to fromPoolId through toPoolId inclusive; a null bound leaves that side
        /// open, so both null returns every contract of the player. Example: 5 and 7 keep pools 5,
        /// 6 and 7.
        /// </summary>
        public IEnumerable<PokerPoolContract> GetPlayerContracts(int playerId, int? fromPoolId = null, int? toPoolId = null, bool asNotTracking = false, bool fetchNestedObjects = false)
        {
            IQueryable<PokerPoolContract> dbContracts = SchoolDBContext.PokerPoolContracts;

            dbContracts = asNotTracking ? dbContracts.AsNoTracking() : dbContracts;

            // filter user contracts
            dbContracts = dbContracts.Where(x => x.UserId == playerId);

            // pool id limits
            dbContracts = fromPoolId == null ? dbContracts : dbContracts.Where(x => x.PoolId >= fromPoolId.Value);
            dbContracts = toPoolId == null ? dbContracts : dbContracts.Where(x => x.PoolId <= toPoolId.Value);

            // The Includes join user, deferral and tournaments with their description and screen
            // name into the same query as the contracts.
            if (fetchNestedObjects)
            {
                dbContracts = dbContracts
                    .Include(c => c.User)
                    .Include(c => c.Deferred)
                    .Include(c => c.Tournaments)
                    .Include(c => c.Tournaments.Select(t => t.Description))
                    .Include(c => c.Tournaments.Select(t => t.ScreenName))
                    ;
            }

            // The composed query is sent to the database here, as one command.
            List<PokerPoolContract> poolContracts = dbContracts.ToList();

            // Pool is filled by hand from a separate query instead of an Include; the same bounds
            // are applied to PoolPeriod.Id, which is matched against contract.PoolId.
            if (fetchNestedObjects)
            {
                IQueryable<PoolPeriod> dbPoolPeriods = SchoolDBContext.PoolPeriods;

                dbPoolPeriods = fromPoolId == null ? dbPoolPeriods : dbPoolPeriods.Where(x => x.Id >= fromPoolId.Value);
                dbPoolPeriods = toPoolId == null ? dbPoolPeriods : dbPoolPeriods.Where(x => x.Id <= toPoolId.Value);

                List<PoolPeriod> poolPeriods = dbPoolPeriods.ToList();

                foreach (PokerPoolContract contract in poolContracts)
                {
                    // A linear search per contract; Pool stays null when no loaded period has the
                    // contract's PoolId, and is never set when fetchNestedObjects is false.
                    contract.Pool = poolPeriods.FirstOrDefault(x => x.Id == contract.PoolId);
                }
            }

            return poolContracts;
        }

        /// <summary>
        /// Same filters, Includes and Pool assignment as GetPlayerContracts, run with ToListAsync;
        /// keep the two in step when changing either.
        /// </summary>
        public async Task<IEnumerable<PokerPoolContract>> GetPlayerContractsAsync(int playerId, int? fromPoolId = null, int? toPoolId = null, bool asNotTracking = false, bool fetchNestedObjects = false)
        {
            IQueryable<PokerPoolContract> dbContracts = SchoolDBContext.PokerPoolContracts;

            dbContracts = asNotTracking ? dbContracts.AsNoTracking() : dbContracts;

            // filter user contracts
            dbContracts = dbContracts.Where(x => x.UserId == playerId);

            // pool id limits
            dbContracts = fromPoolId == null ? dbContracts : dbContracts.Where(x => x.PoolId >= fromPoolId.Value);
            dbContracts = toPoolId == null ? dbContracts : dbContracts.Where(x => x.PoolId <= toPoolId.Value);

            if (fetchNestedObjects)
            {
                dbContracts = dbContracts
                    .Include(c => c.User)
                    .Include(c => c.Deferred)
                    .Include(c => c.Tournaments)
                    .Include(c => c.Tournaments.Select(t => t.Description))
                    .Include(c => c.Tournaments.Select(t => t.ScreenName))
                    ;
            }

            // ConfigureAwait(false) resumes without the caller's synchronization context, so code
            // after the awaits must not depend on it.
            List<PokerPoolContract> poolContracts = await dbContracts.ToListAsync().ConfigureAwait(false);

            if (fetchNestedObjects)
            {
                IQueryable<PoolPeriod> dbPoolPeriods = SchoolDBContext.PoolPeriods;

                dbPoolPeriods = fromPoolId == null ? dbPoolPeriods : dbPoolPeriods.Where(x => x.Id >= fromPoolId.Value);
                dbPoolPeriods = toPoolId == null ? dbPoolPeriods : dbPoolPeriods.Where(x => x.Id <= toPoolId.Value);

                List<PoolPeriod> poolPeriods = await dbPoolPeriods.ToListAsync().ConfigureAwait(false);

                foreach (PokerPoolContract contract in poolContracts)
                {
                    contract.Pool = poolPeriods.FirstOrDefault(x => x.Id == contract.PoolId);
                }
            }

            return poolContracts;
        }

        /// <summary>
        /// Both branches filter by poolId; only the nested branch adds Includes, here also each
        /// tournament's ParticipationSetups, and unlike GetPlayerContracts it leaves Pool
        /// unassigned.
        /// </summary>
        public IEnumerable<PokerPoolContract> GetPoolContracts(int poolId, bool asNotTracking = false, bool fetchNestedObjects = false)
        {
            IQueryable<PokerPoolContract> dbContracts = SchoolDBContext.PokerPoolContracts;

            dbContracts = asNotTracking ? dbContracts.AsNoTracking() : dbContracts;

            if (fetchNestedObjects)
            {
                dbContracts = dbContracts
                    .Where(c => c.PoolId == poolId)
                    .Include(c => c.User)
                    .Include(c => c.Deferred)
                    .Include(c => c.Tournaments)
                    .Include(c => c.Tournaments.Select(t => t.ScreenName))
                    .Include(c => c.Tournaments.Select(t => t.Description))
                    .Include(c => c.Tournaments.Select(t => t.ParticipationSetups))
                    ;
            }
            else
            {
                // filter contract for pool
                dbContracts = dbContracts.Where(x => x.PoolId == poolId);
            }

            return dbContracts.ToList();
        }

        /// <summary>
        /// Every user id with at least one pool contract, each once; Distinct is translated into
        /// the SQL, so only ids are fetched.
        /// </summary>
        public IEnumerable<int> GetPlayersWithPoolContract()
        {
            IQueryable<PokerPoolContract> dbPokerPoolContracts = SchoolDBContext.PokerPoolContracts;

            return dbPokerPoolContracts.Select(x => x.UserId)
                                       .Distinct()
                                       .ToList();
        }

        public IEnumerable<PokerPoolContract> GetDeferredTxContracts(int deferredId, bool asNotTracking = false)
        {
            // Both branches run the same DeferredId filter and differ only in whether the context
            // tracks the results.
            return asNotTracking ? SchoolDBContext.PokerPoolContracts.AsNoTracking().Where(x => x.DeferredId == deferredId).ToList() : SchoolDBContext.PokerPoolContracts.Where(x => x.DeferredId == deferredId).ToList();
        }
    }
}
