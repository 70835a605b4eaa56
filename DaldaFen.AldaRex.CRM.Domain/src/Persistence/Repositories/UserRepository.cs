/*
 * Repository for User entities that adds one lookup: the users referenced by at least one
 * PokerPoolContracts row.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class UserRepository : Repository<User>, IUserRepository
    {
        public UserRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<User> GetUsersWhoHasContract(bool asNotTracking = false)
        {
            // Navigating from contracts to User gives one entry per contract. Distinct collapses a
            // user with three contracts into one result.
            var query = SchoolDBContext.PokerPoolContracts.Select(x => x.User).Distinct();
            if (asNotTracking)
            {
                query = query.AsNoTracking();
            }
            return query.ToList();
        }
    }
}
