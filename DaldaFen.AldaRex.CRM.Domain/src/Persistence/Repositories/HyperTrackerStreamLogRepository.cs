/*
 * Repository for HyperTrackerStreamLog entities; beyond the Repository base it exposes only the
 * context typed as SchoolDBContext, which is null when Context has another type.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HyperTrackerStreamLogRepository : Repository<HyperTrackerStreamLog>, IHyperTrackerStreamLogRepository
    {
        public HyperTrackerStreamLogRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }
    }
}
