/*
 * Returns hand history sharing contracts whose period overlaps the given range, treating a missing
 * BeginDate or EndDate as open-ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HandHistorySharingContractRepository : Repository<HandHistorySharingContract>, IHandHistorySharingContractRepository
    {
        public HandHistorySharingContractRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public IEnumerable<HandHistorySharingContract> GetContracts(DateTime beginDate, DateTime endDate)
        {
            // A contract is dropped only if it begins on or after endDate or ends on or before
            // beginDate. One ending exactly on beginDate is therefore excluded.
            return SchoolDBContext.HandHistorySharingContracts
                .Where(x => !((x.BeginDate.HasValue && x.BeginDate >= endDate) || (x.EndDate.HasValue && x.EndDate <= beginDate)))
                .ToList();
        }
    }
}
