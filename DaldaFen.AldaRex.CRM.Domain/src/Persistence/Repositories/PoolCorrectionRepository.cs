/*
 * Reads pool corrections with caller-chosen eager loading and optional source and target pool
 * filters. It also sums the correction amounts into a single pool. Both methods build one query
 * and run it once against SchoolDBContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PoolCorrectionRepository : Repository<PoolCorrection>, IPoolCorrectionRepository
    {
        public PoolCorrectionRepository(SchoolDBContext context)
            : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get
            {
                return Context as SchoolDBContext;
            }
        }

        /// <summary>
        /// Each include flag works on its own; in Entity Framework a nested path such as
        /// CntTournDesc.Contract also loads CntTournDesc, so includeCntTournDesc need not be set
        /// with it.
        /// </summary>
        public IEnumerable<PoolCorrection> GetPoolCorrections(int? sourcePoolID, int? targetPoolID, bool asNotTracking = false, bool includeSourcePool = false, bool includeTargetPool = false, bool includeCntTournDesc = false, bool includeCntTournDescContract = false, bool includeCntTournDescScreenName = false, bool includeCntTournDescDescription = false, bool includeCntTournDescContractUser = false, bool includeCntTournDescScreenNamePlayer = false)
        {
            IQueryable<PoolCorrection> query = SchoolDBContext.PoolCorrections;

            if (includeSourcePool)
                query = query.Include(x => x.SourcePool);

            if (includeTargetPool)
                query = query.Include(x => x.TargetPool);

            if (includeCntTournDesc)
                query = query.Include(x => x.CntTournDesc);

            if (includeCntTournDescContract)
                query = query.Include(x => x.CntTournDesc.Contract);

            if (includeCntTournDescScreenName)
                query = query.Include(x => x.CntTournDesc.ScreenName);

            if (includeCntTournDescDescription)
                query = query.Include(x => x.CntTournDesc.Description);

            if (includeCntTournDescContractUser)
                query = query.Include(x => x.CntTournDesc.Contract.User);

            if (includeCntTournDescScreenNamePlayer)
                query = query.Include(x => x.CntTournDesc.ScreenName.Player);


            query = asNotTracking ? query.AsNoTracking() : query;

            // A null id skips that filter, so passing null for both pool ids returns all
            // corrections.
            query = sourcePoolID == null ? query : query.Where(x => x.SourcePoolId == sourcePoolID);
            query = targetPoolID == null ? query : query.Where(x => x.TargetPoolId == targetPoolID);

            return query.ToList();
        }

        /// <summary>
        /// Sums the Reliable.Amount of corrections into targetPoolID, narrowed to one source pool
        /// when sourcePoolID has a value.
        /// </summary>
        public decimal GetPoolCorrectionTotalAmount(int targetPoolID, int? sourcePoolID = null)
        {
            var query = SchoolDBContext.PoolCorrections.Where(x => x.TargetPoolId == targetPoolID);
            if (sourcePoolID.HasValue)
                query = query.Where(x => x.SourcePoolId == sourcePoolID);

            // The nullable cast lets SQL return NULL for an empty set instead of the non-nullable
            // Sum throwing, and ?? 0 turns that NULL into zero.
            return query.Sum(x => (decimal?)x.Reliable.Amount) ?? 0;
        }
    }
}
