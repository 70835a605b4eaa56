/*
 * Typed repository for PokerStakingContract entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPokerStakingContractRepository : IRepository<PokerStakingContract>
    {
    }
}
