/*
 * Loads the hand history sharing reports attached to one sharing id, reaching the
 * HandHistorySharingReports set through the base Context cast to SchoolDBContext.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HandHistorySharingReportRepository : Repository<HandHistorySharingReport>, IHandHistorySharingReportRepository
    {
        public HandHistorySharingReportRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<HandHistorySharingReport> GetReports(int sharingId)
        {
            // The filter runs as part of the database query and ToList executes it immediately, so
            // a sharing with no reports gives an empty list.
            var result = this.SchoolDBContext.HandHistorySharingReports.Where(x => x.SharingId == sharingId).ToList();
            return result;
        }
    }
}
