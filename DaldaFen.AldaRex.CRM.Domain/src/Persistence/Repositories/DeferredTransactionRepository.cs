/*
 * Repository for DeferredTransaction rows that adds a typed view of the shared database context to
 * the generic base.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class DeferredTransactionRepository : Repository<DeferredTransaction>, IDeferredTransactionRepository
    {
        public DeferredTransactionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;
    }
}
