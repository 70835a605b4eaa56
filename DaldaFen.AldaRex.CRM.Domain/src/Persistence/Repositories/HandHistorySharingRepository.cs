/*
 * Queries hand history sharings from the SchoolDBContext, either all that lie inside a date range
 * or a single one by Id.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HandHistorySharingRepository : Repository<HandHistorySharing>, IHandHistorySharingRepository
    {
        public HandHistorySharingRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<HandHistorySharing> GetSharings(DateTime beginDate, DateTime endDate)
        {
            // This is containment, not overlap: both bounds are inclusive, and a sharing must
            // start on or after beginDate and end on or before endDate, so one straddling either
            // bound is left out.
            var result = this.SchoolDBContext.HandHistorySharings.Where(x => x.BeginDate >= beginDate && x.EndDate <= endDate).ToList();
            return result;
        }

        public HandHistorySharing GetSharing(int id)
        {
            // Returns null when no sharing has this id.
            var result = this.SchoolDBContext.HandHistorySharings.FirstOrDefault(x => x.Id == id);
            return result;
        }
    }
}
