/*
 * Repository for UserCredential entities that adds nothing to the generic Repository operations
 * except a SchoolDBContext-typed view of the base context.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class UserCredentialRepository : Repository<UserCredential>, IUserCredentialRepository
    {
        public UserCredentialRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

    }
}
