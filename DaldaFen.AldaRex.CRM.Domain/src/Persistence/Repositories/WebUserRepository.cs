/*
 * Repository for WebUser entities that adds synchronous and asynchronous lookup of one web user by
 * primary key.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class WebUserRepository : Repository<WebUser>, IWebUserRepository
    {
        public WebUserRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        /// <summary>
        /// Returns the web user with this id, or null when none exists.
        /// </summary>
        public WebUser GetCrmUser(int webUserId)
        {
            WebUser webUser = SchoolDBContext.WebUsers.SingleOrDefault(x => x.Id == webUserId);

            return webUser;
        }

        /// <summary>
        /// Async form of GetCrmUser with the same null result; ConfigureAwait(false) continues
        /// without the caller's synchronization context.
        /// </summary>
        public async Task<WebUser> GetCrmUserAsync(int webUserId)
        {
            WebUser webUser = await SchoolDBContext.WebUsers.SingleOrDefaultAsync(x => x.Id == webUserId)
                .ConfigureAwait(false);

            return webUser;
        }
    }
}
