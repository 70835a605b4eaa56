/*
 * Reads the transactions recorded against one pool, optionally without change tracking.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PoolTransactionRepository : Repository<PoolTransaction>, IPoolTransactionRepository
    {
        public PoolTransactionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        /// <summary>
        /// ToList runs the query immediately; a pool with no transactions gives an empty list, not
        /// null.
        /// </summary>
        public IEnumerable<PoolTransaction> GetByPoolId(int poolId, bool asNotTracking = false)
        {
            var poolTransactions = asNotTracking ? SchoolDBContext.PoolTransactions.AsNoTracking() : SchoolDBContext.PoolTransactions;
            
            return poolTransactions.Where(x => x.PoolId == poolId).ToList();
        }
    }
}
