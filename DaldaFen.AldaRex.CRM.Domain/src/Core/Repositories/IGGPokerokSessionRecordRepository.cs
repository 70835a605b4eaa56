/*
 * Reads session records for a screen name between optional from and to times, given as nullable
 * longs, optionally untracked.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System.Collections.Generic;

    public interface IGGPokerokSessionRecordRepository : IRepository<GGPokerokSessionRecord>
    {
        IEnumerable<GGPokerokSessionRecord> GetRecords(int screenNameId,
               long? fromTime, long? toTime, bool loadAsNotTracking = false);
    }
}
