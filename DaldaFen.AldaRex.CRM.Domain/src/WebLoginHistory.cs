using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// One sign-in of a web user, with the address and browser it came from.
    /// </summary>
    public class WebLoginHistory
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string IP { get; set; }
        public string UserAgent { get; set; }
        public DateTime CreateDate { get; set; }
        public string LastIP { get; set; }
        public string LastUserAgent { get; set; }
    }
}
