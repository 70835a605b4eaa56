/*
 * Typed repository for PokerStudentContract entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPokerStudentContractRepository : IRepository<PokerStudentContract>
    {
    }
}
