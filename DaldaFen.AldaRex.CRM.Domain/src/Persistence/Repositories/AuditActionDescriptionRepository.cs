/*
 * Repository for AuditActionDescription rows that adds only a typed view of the shared database
 * context to the generic base.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class AuditActionDescriptionRepository : Repository<AuditActionDescription>, IAuditActionDescriptionRepository
    {
        public AuditActionDescriptionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext { get { return Context as SchoolDBContext; } }

    }

}
