/*
 * Extends the generic repository for pool corrections with a query whose many flags choose which
 * related data to include, and a decimal total amount for a target pool.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPoolCorrectionRepository : IRepository<PoolCorrection>
    {
        /// <summary>
        /// Both pool ids are nullable and required; every flag after them is optional and defaults
        /// to false, so callers usually pass named arguments for just the includes they need.
        /// </summary>
        IEnumerable<PoolCorrection> GetPoolCorrections(
            int? sourcePoolID,
            int? targetPoolID,
            bool asNotTracking = false,
            bool includeSourcePool = false,
            bool includeTargetPool = false,
            bool includeCntTournDesc = false,
            bool includeCntTournDescContract = false,
            bool includeCntTournDescScreenName = false,
            bool includeCntTournDescDescription = false,
            bool includeCntTournDescContractUser = false,
            bool includeCntTournDescScreenNamePlayer = false);

        /// <summary>
        /// The target pool id is required while the source pool id is nullable and defaults to
        /// null.
        /// </summary>
        decimal GetPoolCorrectionTotalAmount(int targetPoolID, int? sourcePoolID = null);
    }
}
