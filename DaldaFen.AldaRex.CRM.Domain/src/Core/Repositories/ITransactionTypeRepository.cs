/*
 * Typed repository for TransactionType entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITransactionTypeRepository : IRepository<TransactionType>
    {
    }
}
