/*
 * Typed repository for ContractTournDescriptionLog entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IContractTournDescriptionLogRepository : IRepository<ContractTournDescriptionLog>
    {
    }
}
