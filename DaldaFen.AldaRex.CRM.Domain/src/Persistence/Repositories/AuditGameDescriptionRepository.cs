/*
 * Internal repository for AuditGameDescription rows that adds a typed view of the shared database
 * context.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    class AuditGameDescriptionRepository : Repository<AuditGameDescription>, IAuditGameDescriptionRepository
    {
        public AuditGameDescriptionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext { get { return Context as SchoolDBContext; } }

    }

}
