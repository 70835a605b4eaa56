/*
 * Reads contract tournament descriptions by contract id, by date range or by pool id. The two pool
 * queries take an optional asNotTracking flag, which defaults to false.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System;
    using System.Collections.Generic;

    public interface IContractTournDescriptionRepository : IRepository<ContractTournDescription>
    {
        IEnumerable<ContractTournDescription> GetDescriptions(int contractId);

        IEnumerable<ContractTournDescription> GetDescriptions(DateTime beginDate, DateTime endDate);

        IEnumerable<ContractTournDescription> GetPoolDescriptions(int poolId, bool asNotTracking = false);

        IEnumerable<ContractTournDescription> GetOverlapedDescriptions(int poolId, bool asNotTracking = false);
    }
}
