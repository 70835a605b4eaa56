using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// One stretch of time for which the audit history of a screen name is loaded.
    /// </summary>
    public class AuditDateRange
    {
        public int Id { get; set; }
        public int ScreenNameId { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }

        public virtual ScreenName ScreenName { get; set; }
    }
}
