/*
 * Reads the balance rows of one pool, with change tracking unless the caller opts out.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PoolTransactionBalanceRepository : Repository<PoolTransactionBalance>, IPoolTransactionBalanceRepository
    {
        public PoolTransactionBalanceRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        /// <summary>
        /// ToList runs the query here, so an unknown pool yields an empty list, not null;
        /// asNotTracking leaves the rows untracked by the context.
        /// </summary>
        public IEnumerable<PoolTransactionBalance> GetByPoolId(int poolId, bool asNotTracking = false)
        {
            var poolTransactionBalances = asNotTracking ? SchoolDBContext.PoolTransactionBalances.AsNoTracking() : SchoolDBContext.PoolTransactionBalances;
            
            return poolTransactionBalances.Where(x => x.PoolId == poolId).ToList();
        }
    }
}
