/*
 * Reads one user's contracts from the SchoolDBContext, either as those that overlap an optional
 * date window or as a bare count.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class ContractRepository : Repository<Contract>, IContractRepository
    {
        public ContractRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<Contract> GetUserContracts(int userId, DateTime? beginDate, DateTime? endDate)
        {
            var query = this.SchoolDBContext.Contracts.Where(x => x.UserId == userId);
            if (endDate.HasValue)
            {
                // Keeps contracts that begin strictly before endDate; a contract with no BeginDate
                // counts as open-ended and passes, while one beginning exactly on endDate is
                // dropped.
                query = query.Where(x => !x.BeginDate.HasValue || x.BeginDate.Value < endDate);
            }
            if (beginDate.HasValue)
            {
                // This is the mirror test at the other end: with beginDate at day 10, a contract
                // ending on day 10 is excluded and one with no EndDate stays.
                query = query.Where(x => !x.EndDate.HasValue || beginDate < x.EndDate.Value);
            }
            return query.ToList();
        }

        public int GetContractsCount(int userId)
        {
            return this.SchoolDBContext.Contracts.Count(x => x.UserId == userId);
        }
    }
}
