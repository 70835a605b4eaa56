/*
 * Extends the generic repository for pool transactions with a lookup of transactions by pool id.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPoolTransactionRepository : IRepository<PoolTransaction>
    {
        IEnumerable<PoolTransaction> GetByPoolId(int poolId, bool asNotTracking = false);
    }
}
