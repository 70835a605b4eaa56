/*
 * Repository for PokerStakingContract entities; beyond the Repository base it exposes only Context
 * typed as SchoolDBContext, which is null if the context is another type.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PokerStakingContractRepository : Repository<PokerStakingContract>, IPokerStakingContractRepository
    {
        public PokerStakingContractRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

    }
}
