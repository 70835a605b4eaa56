/*
 * Adds to the generic repository a query for hand history sharing contracts that fall between a
 * begin date and an end date.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System.Collections.Generic;
    using System;

    public interface IHandHistorySharingContractRepository : IRepository<HandHistorySharingContract>
    {
        IEnumerable<HandHistorySharingContract> GetContracts(DateTime beginDate, DateTime endDate);
    }
}
