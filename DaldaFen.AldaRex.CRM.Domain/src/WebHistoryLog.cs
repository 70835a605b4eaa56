using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// One change made on the web site: who changed what, with the old and the new value.
    /// </summary>
    public class WebHistoryLog
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public string UserName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string Target { get; set; }
        public int? TargetId { get; set; }
        public DateTime TimeStamp { get; set; }
        public string TargetUsername { get; set; }
        public string TargetComments { get; set; }
    }
}
