/*
 * Gives ContractTournDescriptionLog entities the base repository operations on the shared
 * SchoolDBContext and exposes that context typed; the as cast yields null if Context is another
 * type.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System.Data.Entity;

    #endregion

    public class ContractTournDescriptionLogRepository : Repository<ContractTournDescriptionLog>, IContractTournDescriptionLogRepository
    {
        public ContractTournDescriptionLogRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }
    }
}
