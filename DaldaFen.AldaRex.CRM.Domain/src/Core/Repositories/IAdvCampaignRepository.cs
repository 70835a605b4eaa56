/*
 * Adds to the generic AdvCampaign repository two campaign list queries, a count, and a Timestamp
 * DateTime read.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System;
    using System.Collections.Generic;

    public interface IAdvCampaignRepository : IRepository<AdvCampaign>
    {
        IEnumerable<AdvCampaign> GetDefaultCampaigns();
        IEnumerable<AdvCampaign> GetRunningCampaigns();
        DateTime Timestamp();

        int Count();
    }
}
