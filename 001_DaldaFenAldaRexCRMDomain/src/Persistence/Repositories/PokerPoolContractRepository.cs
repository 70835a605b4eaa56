namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System.Data.Entity;

    #endregion

    /// <summary>
    /// Generic repository for pool contracts with a typed context accessor.
    /// </summary>
    public class PokerPoolContractRepository : Repository<PokerPoolContract>, IPokerPoolContractRepository
    {
        public PokerPoolContractRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            // Null when the base context is of another type.
            get { return Context as SchoolDBContext; }
        }
    }
}
