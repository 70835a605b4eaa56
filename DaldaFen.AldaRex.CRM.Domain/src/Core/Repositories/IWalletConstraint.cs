/*
 * Typed repository for WalletConstraint entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IWalletConstraint : IRepository<WalletConstraint>
    {
    }
}
