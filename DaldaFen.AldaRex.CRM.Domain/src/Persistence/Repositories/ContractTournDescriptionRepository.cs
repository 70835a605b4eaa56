/*
 * Repository queries for contract tournament descriptions, looked up by contract, by a date window
 * or by pool. Each query goes through the typed SchoolDBContext view of the base Context and
 * materialises its result with ToList, so callers get in-memory lists. The pool queries start from
 * PokerPoolContracts and take their Tournaments, and the overlap query hands that list to
 * ContractTournDescriptionHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Core;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class ContractTournDescriptionRepository : Repository<ContractTournDescription>, IContractTournDescriptionRepository
    {
        public ContractTournDescriptionRepository(SchoolDBContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Typed view of the base Context that every query here goes through; the as cast yields
        /// null if the context is of another type.
        /// </summary>
        public SchoolDBContext SchoolDBContext
        {
            get
            {
                return Context as SchoolDBContext;
            }
        }

        public IEnumerable<ContractTournDescription> GetDescriptions(int contractId)
        {
            return SchoolDBContext.ContractTournDescriptions
                .Include(x => x.Description.MultipliersSetups)
                .Where(x => x.ContractId == contractId)
                .ToList();
        }

        /// <summary>
        /// Overlap test with strict bounds: for a window of 10 to 20, a row running 5 to 10 is
        /// excluded because 10 &lt; 10 is false, while a row running 5 to 11 is kept.
        /// </summary>
        public IEnumerable<ContractTournDescription> GetDescriptions(DateTime beginDate, DateTime endDate)
        {
            return SchoolDBContext.ContractTournDescriptions
                .Include(x => x.Contract.User)
                .Include(x => x.Description)
                .Include(x => x.ScreenName)
                .Where(x => x.BeginDate < endDate && beginDate < x.EndDate)
                .ToList();
        }

        public IEnumerable<ContractTournDescription> GetPoolDescriptions(int poolId, bool asNotTracking = false)
        {
            // Loads the pool's contracts with their tournaments and multiplier setups, then
            // flattens the tournaments in memory; results are tracked unless asNotTracking is set.
            var pokerContracts = SchoolDBContext.PokerPoolContracts
                .Include(cnt => cnt.Tournaments.Select(ctd => ctd.Description.MultipliersSetups))
                .Where(x => x.PoolId == poolId);
            var lst = asNotTracking ? pokerContracts.AsNoTracking().ToList() : pokerContracts.ToList();
            return lst.SelectMany(x => x.Tournaments).ToList();
        }

        public IEnumerable<ContractTournDescription> GetOverlapedDescriptions(int poolId, bool asNotTracking = true)
        {
            // Projects the tournaments in SQL and includes only Description; unlike
            // GetPoolDescriptions, this defaults to no tracking.
            var query = SchoolDBContext.PokerPoolContracts
                .Where(x => x.PoolId == poolId)
                .SelectMany(x => x.Tournaments)
                .Include(ctd => ctd.Description);
            var lst = asNotTracking ? query.AsNoTracking().ToList() : query.ToList();
            return ContractTournDescriptionHelper.GetOverlapedDescriptions(lst);
        }
    }
}
