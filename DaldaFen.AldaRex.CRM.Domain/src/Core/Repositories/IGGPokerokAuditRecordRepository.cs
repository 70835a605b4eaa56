/*
 * Reads these audit records for a screen name between optional nullable dates, optionally
 * untracked, and returns the covered date range as a DateTime array.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    public interface IGGPokerokAuditRecordRepository : IRepository<GGPokerokAuditRecord>
    {
        IEnumerable<GGPokerokAuditRecord> GetRecords(int screenNameId,
               DateTime? from, DateTime? to, bool loadAsNotTracking = false);

        DateTime[] GetCoverageDateRange(int screenNameId);
    }
}
