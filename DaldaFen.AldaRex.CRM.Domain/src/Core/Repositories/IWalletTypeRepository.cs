/*
 * Typed repository for WalletType entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IWalletTypeRepository : IRepository<WalletType>
    {
    }
}
