/*
 * Lists IP addresses and mirror addresses for a site; the constructor leaves both lists null.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class SiteDataDTO
    {
        public List<string> IPAddresses { get; set; }

        public List<string> SiteMirrors { get; set; }

        public SiteDataDTO() { }
    }
}
