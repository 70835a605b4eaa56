/*
 * Reads the GGPokerokSessionRecord rows of one screen name, tracked or not, and applies the
 * optional inclusive bounds only when given.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class GGPokerokSessionRecordRepository : Repository<GGPokerokSessionRecord>, IGGPokerokSessionRecordRepository
    {
        public GGPokerokSessionRecordRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public IEnumerable<GGPokerokSessionRecord> GetRecords(int screenNameId, long? fromTime, long? toTime, bool loadAsNotTracking = false)
        {
            IQueryable<GGPokerokSessionRecord> query = SchoolDBContext.GGPokerokSessionRecords;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = query.Where(x => x.ScreenNameId == screenNameId);
            query = fromTime == null ? query : query.Where(x => x.FromTime >= fromTime);
            // Both bounds are compared with FromTime, so records are selected by when they start.
            query = toTime == null ? query : query.Where(x => x.FromTime <= toTime);
            return query.ToList();
        }
    }
}
