using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    /// <summary>
    /// Repository for wallet constraints, using only the base operations.
    /// </summary>
    public class WalletConstraintRepository : Repository<WalletConstraint>, IWalletConstraint
    {
        public WalletConstraintRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

    }
}
