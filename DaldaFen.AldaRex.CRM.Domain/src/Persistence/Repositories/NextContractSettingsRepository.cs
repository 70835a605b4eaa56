/*
 * Reads NextContractSettings rows for one user and pool from the shared SchoolDBContext,
 * optionally without change tracking, and returns them as a list.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    #endregion

    public class NextContractSettingsRepository : Repository<NextContractSettings>, INextContractSettingsRepository
    {
        public NextContractSettingsRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<NextContractSettings> GetUserNextContractSettings(int userId, int poolId, bool asNotTracking = false)
        {
            var query = SchoolDBContext.NextContractSettings as IQueryable<NextContractSettings>;
            // Untracked rows are not watched by the context, so edits to them are not written by a
            // later SaveChanges on it.
            query = asNotTracking ? query.AsNoTracking() : query;
            query = query.Where( x => 
                x.UserId == userId &&
                x.PoolId == poolId
            );
            // The query runs here and returns every matching row, or an empty list when none
            // match.
            return query.ToList();
        }
    }
}
