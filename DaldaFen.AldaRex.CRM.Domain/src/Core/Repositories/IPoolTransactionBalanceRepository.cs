/*
 * Extends the generic repository for pool transaction balances with a lookup of the balances for
 * one pool id.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPoolTransactionBalanceRepository : IRepository<PoolTransactionBalance>
    {
        IEnumerable<PoolTransactionBalance> GetByPoolId(int poolId, bool asNotTracking = false);
    }
}
