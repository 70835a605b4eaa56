/*
 * Fetches manual payment cases with their Pool and Player loaded, optionally narrowed to one pool
 * and one player, and optionally left untracked by the context.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class ManualPaymentCaseRepository : Repository<ManualPaymentCase>, IManualPaymentCaseRepository
    {
        public ManualPaymentCaseRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<ManualPaymentCase> GetPaymentCases(int? poolId, int? playerId, bool asNotTracking = false)
        {
            var query = this.SchoolDBContext.ManualPaymentCases
                .Include(x=>x.Pool)
                .Include(x => x.Player);
            // With asNotTracking, the loaded cases are not change-tracked, so edits made to them
            // are not saved through this context.
            query = asNotTracking ? query.AsNoTracking() : query;
            // A null poolId or playerId adds no filter, so both null returns every case.
            query = poolId.HasValue ? query.Where(x => x.PoolId == poolId) : query;
            query = playerId.HasValue ? query.Where(x => x.PlayerId == playerId) : query;
            return query.ToList();
        }
    }
}
