/*
 * Reads the GGPokerokAuditRecord rows of one screen name. GetRecords builds its query step by
 * step, adding each inclusive date bound only when it is given. GetCoverageDateRange reports the
 * earliest and latest record dates.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class GGPokerokAuditRecordRepository : Repository<GGPokerokAuditRecord>, IGGPokerokAuditRecordRepository
    {
        public GGPokerokAuditRecordRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public IEnumerable<GGPokerokAuditRecord> GetRecords(int screenNameId, DateTime? from, DateTime? to, bool loadAsNotTracking = false)
        {
            IQueryable<GGPokerokAuditRecord> query = SchoolDBContext.GGPokerokAuditRecords;
            // When loadAsNotTracking is set, the returned entities are not attached to the
            // context.
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = query.Where(x => x.ScreenNameId == screenNameId);
            query = from == null ? query : query.Where(x => x.Date >= from);
            query = to == null ? query : query.Where(x => x.Date <= to);
            return query.ToList();
        }

        /// <summary>
        /// Returns null when the screen name has no records, otherwise a two-element array holding
        /// the earliest and then the latest date. Any runs first because Min and Max over no rows
        /// throw.
        /// </summary>
        public DateTime[] GetCoverageDateRange(int screenNameId)
        {
            IQueryable<GGPokerokAuditRecord> query = SchoolDBContext.GGPokerokAuditRecords
                .Where(x => x.ScreenNameId == screenNameId);
            if (!query.Any())
                return null;
            DateTime min = query.Min(x => x.Date);
            DateTime max = query.Max(x => x.Date);
            return new[] { min, max };
        }
    }
}
