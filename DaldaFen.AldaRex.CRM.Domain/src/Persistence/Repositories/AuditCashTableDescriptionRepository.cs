/*
 * Repository for AuditCashTableDescription rows that adds only a typed view of the shared database
 * context to the generic base.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class AuditCashTableDescriptionRepository : Repository<AuditCashTableDescription>, IAuditCashTableDescriptionRepository
    {
        public AuditCashTableDescriptionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext { get { return Context as SchoolDBContext; } }

    }

}
