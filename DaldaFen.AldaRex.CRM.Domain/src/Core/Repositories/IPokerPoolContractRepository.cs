/*
 * Extends the generic repository for poker pool contracts with queries by date range, by pool and
 * user, by player, by pool and by deferred id, plus a list of ids of players holding a pool
 * contract. The player query comes in a blocking and a Task-returning form with the same parameter
 * order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPokerPoolContractRepository : IRepository<PokerPoolContract>
    {
        IEnumerable<PokerPoolContract> GetContracts(DateTime beginDate, DateTime endDate);

        IEnumerable<PokerPoolContract> GetContracts(int poolId, int userId, bool asNotTracking = false);

        /// <summary>
        /// fromPoolId and toPoolId are nullable and default to null, so callers may leave out
        /// either one.
        /// </summary>
        IEnumerable<PokerPoolContract> GetPlayerContracts(int playerId, int? fromPoolId = null, int? toPoolId = null, bool asNotTracking = false, bool fetchNesterObjects = false);

        /// <summary>
        /// The last flag is named fetchNestedObjects here but fetchNesterObjects in the blocking
        /// form, so callers using named arguments must match each spelling.
        /// </summary>
        Task<IEnumerable<PokerPoolContract>> GetPlayerContractsAsync(int playerId, int? fromPoolId = null, int? toPoolId = null, bool asNotTracking = false, bool fetchNestedObjects = false);

        IEnumerable<PokerPoolContract> GetPoolContracts(int poolId, bool asNotTracking = false, bool fetchNesterObjects = false);

        /// <summary>
        /// Returns player ids only, not contract entities.
        /// </summary>
        IEnumerable<int> GetPlayersWithPoolContract();

        IEnumerable<PokerPoolContract> GetDeferredTxContracts(int deferredId, bool asNotTracking = false);
    }
}
