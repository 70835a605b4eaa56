/*
 * Describes an advertising campaign: its link, whether it is enabled, its type, audience,
 * placement, optional start and end dates, a timestamp, a row version and the banners that belong
 * to it.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class AdvCampaign
    {
        public AdvCampaign()
        {
            // Starting with an empty list lets a new campaign take banners before anything is
            // loaded.
            Banners = new List<AdvBanner>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public bool IsEnabled { get; set; }
        
        public CampaignType Type { get; set; }
        public string WhomToShowJson { get; set; }
        public BannerPlace WhereToShow { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public DateTime TimeStamp { get; set; }

        public byte[] RowVersion { get; set; }

        public virtual ICollection<AdvBanner> Banners { get; set; }
    }
}
