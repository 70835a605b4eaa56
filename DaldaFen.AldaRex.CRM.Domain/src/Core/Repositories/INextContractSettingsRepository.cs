/*
 * Extends the generic repository for next-contract settings with a query keyed by both user id and
 * pool id.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface INextContractSettingsRepository : IRepository<NextContractSettings>
    {
        IEnumerable<NextContractSettings> GetUserNextContractSettings(int userId, int poolId, bool asNotTracking = false);
    }
}
