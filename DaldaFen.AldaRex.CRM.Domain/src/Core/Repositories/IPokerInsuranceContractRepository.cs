/*
 * Typed repository for PokerInsuranceContract entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPokerInsuranceContractRepository : IRepository<PokerInsuranceContract>
    {
    }
}
