/*
 * Extends the generic repository for hand history sharing report items with a lookup of items by
 * report id.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IHandHistorySharingReportItemRepository : IRepository<HandHistorySharingReportItem>
    {
        IEnumerable<HandHistorySharingReportItem> GetItems(int reportId);
    }
}
