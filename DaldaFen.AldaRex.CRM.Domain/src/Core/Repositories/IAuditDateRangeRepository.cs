/*
 * Reads audit date ranges filtered either by a screen name id or by a player id, and returns them
 * as enumerables.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System.Collections.Generic;

    public interface IAuditDateRangeRepository : IRepository<AuditDateRange>
    {
        IEnumerable<AuditDateRange> GetScreenNameRanges(int screenId);

        IEnumerable<AuditDateRange> GetPlayerRanges(int playerId);
    }
}
