/*
 * Reads the audit records for one screen name id, either across all dates or within a begin and
 * end date. For the same screen name and range it also sums rewards and rake as decimals.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System;
    using System.Collections.Generic;

    public interface IAuditRecordRepository : IRepository<AuditRecord>
    {
        IEnumerable<AuditRecord> GetRecords(int screenNameId);

        IEnumerable<AuditRecord> GetRecords(int screenNameId, DateTime beginDate, DateTime endDate);

        IEnumerable<AuditRecord> GetRecordsAsNoTracking(int screenNameId, DateTime beginDate, DateTime endDate);

        decimal GetTotalRewards(int screenNameId, DateTime beginDate, DateTime endDate);

        decimal GetTotalRake(int screenNameId, DateTime beginDate, DateTime endDate);
    }
}
