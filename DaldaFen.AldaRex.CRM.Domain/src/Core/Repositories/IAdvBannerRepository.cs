/*
 * Typed repository for AdvBanner entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IAdvBannerRepository : IRepository<AdvBanner>
    {
    }
}
