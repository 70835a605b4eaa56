using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    /// <summary>
    /// Repository for wallet types, using only the base operations.
    /// </summary>
    public class WalletTypeRepository : Repository<WalletType>, IWalletTypeRepository
    {
        public WalletTypeRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }
    }
}
