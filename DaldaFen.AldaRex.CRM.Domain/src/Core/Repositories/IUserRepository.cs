/*
 * Extends the generic repository for users with a query for users who have a contract.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IUserRepository : IRepository<User>
    {
        IEnumerable<User> GetUsersWhoHasContract(bool asNotTracking = false);
    }
}
