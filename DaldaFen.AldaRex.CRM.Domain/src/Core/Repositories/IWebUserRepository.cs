/*
 * Extends the generic repository for web users with a blocking and a Task-returning lookup of the
 * CRM user for a web user id.
 */
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IWebUserRepository : IRepository<WebUser>
    {
        WebUser GetCrmUser(int webUserId);
        Task<WebUser> GetCrmUserAsync(int webUserId);
    }
}
