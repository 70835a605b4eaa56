/*
 * Gives AdvCampaign rows the base repository operations plus a row count, the latest TimeStamp,
 * and lists of enabled default campaigns and of normal campaigns running now, all read from the
 * shared SchoolDBContext.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{

    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public class AdvCampaignRepository : Repository<AdvCampaign>, IAdvCampaignRepository
    {
        public AdvCampaignRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public int Count()
        {
            return SchoolDBContext.AdvCampaigns.Count();
        }

        public DateTime Timestamp()
        {
            // Takes the largest TimeStamp across all campaigns, enabled or not; on an empty table
            // there is no maximum and the query throws instead of returning a default.
            return SchoolDBContext.AdvCampaigns.Max(x => x.TimeStamp);
        }

        public IEnumerable<AdvCampaign> GetDefaultCampaigns()
        {
            return SchoolDBContext.AdvCampaigns.Where(x => x.IsEnabled && x.Type == CampaignType.Default).ToList();
        }

        public IEnumerable<AdvCampaign> GetRunningCampaigns()
        {
            // Read once so both date bounds compare against the same local-time instant, both
            // inclusive; a campaign with no StartDate is never returned, and one with no EndDate
            // stays running. Example: started yesterday with no end, enabled and Normal, is
            // returned.
            DateTime dateNow = DateTime.Now;
            return SchoolDBContext.AdvCampaigns.Where(x => 
                x.IsEnabled && 
                x.Type == CampaignType.Normal && 
                (x.StartDate.HasValue && x.StartDate <= dateNow) && 
                (!x.EndDate.HasValue || x.EndDate >= dateNow)
            ).ToList();
        }
    }
}
