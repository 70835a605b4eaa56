/*
 * Extends the generic repository for hand history sharing reports with a lookup of the reports for
 * one sharing id.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IHandHistorySharingReportRepository : IRepository<HandHistorySharingReport>
    {
        IEnumerable<HandHistorySharingReport> GetReports(int sharingId);
    }
}
