/*
 * Repository for AuditTournDescription rows that adds only a typed view of the shared database
 * context to the generic base.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class AuditTournDescriptionRepository : Repository<AuditTournDescription>, IAuditTournDescriptionRepository
    {
        public AuditTournDescriptionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext { get { return Context as SchoolDBContext; } }

    }

}
