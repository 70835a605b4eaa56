/*
 * A web session keyed by the string SessionId, holding raw session bytes, two integer times,
 * username, IP, user agent and optional dates.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSession
    {
        public string SessionId { get; set; }
        public byte[] SessionData { get; set; }
        public int SessionTime { get; set; }
        public int SessionLifeTime { get; set; }
        public string Username { get; set; }
        public string IP { get; set; }
        public string UserAgent { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
