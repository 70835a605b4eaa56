/*
 * Typed repository for DeferredTransaction entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IDeferredTransactionRepository : IRepository<DeferredTransaction>
    {
    }
}
