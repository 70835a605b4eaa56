/*
 * Searches WebServiceRequest records with optional filters. Each non-null argument adds one more
 * Where clause, so the filters combine with AND. The single query runs once, at ToList. Passing
 * all nulls returns every request.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class WebServiceRequestRepository : Repository<WebServiceRequest>, IWebServiceRequestRepository
    {
        public WebServiceRequestRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<WebServiceRequest> GetRequests(int? poolId, int? crmUserId,
                                                      DateTime? fromDate, DateTime? toDate,
                                                      WebServiceRequestStatus? status,
                                                      WebServiceRequestAction? action,
                                                      WebServiceRequestService? service, 
                                                      bool loadAsNotTracking = false)
        {
            IQueryable<WebServiceRequest> query = this.SchoolDBContext.WebServiceRequests;

            query = loadAsNotTracking ? query.AsNoTracking() : query;

            if (poolId.HasValue)
            {
                query = query.Where(x => x.PoolId == poolId.Value);
            }

            if (crmUserId.HasValue)
            {
                // Filtering through the User navigation makes the database join to the user, so a
                // request with no matching user is excluded once crmUserId is given.
                query = query.Where(x => x.User.CrmUserId == crmUserId.Value);
            }

            if (fromDate.HasValue)
            {
                // For example, a request created before fromDate but updated after it passes this
                // bound.
                query = query.Where(x => x.CreatedAt >= fromDate.Value || (x.UpdatedAt.HasValue && x.UpdatedAt.Value >= fromDate)); // we want to catch any actions performed in this window (create || update)
            }

            if (toDate.HasValue)
            {
                // The upper bound checks only CreatedAt. A request created inside the window but
                // updated after toDate still qualifies, while one created after toDate is excluded
                // even if an update falls inside the window.
                query = query.Where(x => x.CreatedAt <= toDate.Value);
            }

            if (status.HasValue)
            {
                // This branch runs only when status has a value, so the nullable comparison never
                // needs to match a null column.
                query = query.Where(x => x.Status == status);
            }

            if (action.HasValue)
            {
                query = query.Where(x => x.Action == action);
            }

            if (service.HasValue)
            {
                query = query.Where(x => x.Service == service);
            }

            return query.ToList();
        }
    }
}
