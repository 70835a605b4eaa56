/*
 * Extends the generic repository for manual payment cases with one query taking nullable pool and
 * player ids.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IManualPaymentCaseRepository : IRepository<ManualPaymentCase>
    {
        IEnumerable<ManualPaymentCase> GetPaymentCases(int? poolId, int? playerId, bool asNotTracking);
    }
}
