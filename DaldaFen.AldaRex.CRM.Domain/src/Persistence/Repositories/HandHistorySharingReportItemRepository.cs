/*
 * Loads the hand history sharing report items that belong to one report, exposing the base Context
 * as SchoolDBContext to reach the HandHistorySharingReportItems set.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HandHistorySharingReportItemRepository : Repository<HandHistorySharingReportItem>, IHandHistorySharingReportItemRepository
    {
        public HandHistorySharingReportItemRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<HandHistorySharingReportItem> GetItems(int reportId)
        {
            // ToList runs the query at once, so the caller gets a filled list rather than a
            // deferred query, and an unknown reportId yields an empty list, not null.
            var items = this.SchoolDBContext.HandHistorySharingReportItems.Where(x => x.ReportId == reportId).ToList();
            return items;
        }
    }
}
