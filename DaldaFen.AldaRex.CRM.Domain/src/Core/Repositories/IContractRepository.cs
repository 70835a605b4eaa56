/*
 * Reads a user's contracts, optionally bounded by nullable begin and end dates that default to
 * null, and counts a user's contracts.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System;
    using System.Collections.Generic;

    public interface IContractRepository : IRepository<Contract>
    {
        IEnumerable<Contract> GetUserContracts(int userId, DateTime? beginDate = null, DateTime? endDate = null);

        int GetContractsCount(int userId);
    }
}
