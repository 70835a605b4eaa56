/*
 * Repository for WebToken entities that adds nothing to the generic Repository operations except a
 * SchoolDBContext-typed view of the base context.
 */
using System.Linq.Expressions;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class WebTokenRepository : Repository<WebToken>, IWebTokenRepository
    {
        public WebTokenRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }
    }
}
