/*
 * Extends the generic repository for web service requests with one query filtered by pool, user,
 * date range, status, action and service.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IWebServiceRequestRepository : IRepository<WebServiceRequest>
    {
        /// <summary>
        /// Every filter is nullable yet has no default, so each must be passed, even as null; only
        /// loadAsNotTracking defaults to false.
        /// </summary>
        IEnumerable<WebServiceRequest> GetRequests(
            int? poolId, 
            int? crmUserId, 
            DateTime? fromDate, 
            DateTime? toDate,
            WebServiceRequestStatus? status,
            WebServiceRequestAction? action,
            WebServiceRequestService? service,
            bool loadAsNotTracking = false);
    }
}
