/*
 * A request by one web user in one pool period that names a service, an action, a status and a
 * comment, with a creation time and a nullable update time.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebServiceRequest
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int PoolId { get; set; }
        public WebServiceRequestStatus Status { get; set; }
        public WebServiceRequestService Service { get; set; }
        public WebServiceRequestAction Action { get; set; }
        public string Comment { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

        public virtual WebUser User { get; set; }
        public virtual PoolPeriod Pool { get; set; }
    }
}
