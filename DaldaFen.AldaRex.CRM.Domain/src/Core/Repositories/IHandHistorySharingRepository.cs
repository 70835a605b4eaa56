/*
 * Extends the generic repository for hand history sharings with a date-range query and a lookup of
 * one sharing by id.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IHandHistorySharingRepository : IRepository<HandHistorySharing>
    {
        IEnumerable<HandHistorySharing> GetSharings(DateTime beginDate, DateTime endDate);

        HandHistorySharing GetSharing(int id);
    }
}
