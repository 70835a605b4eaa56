/*
 * Typed repository for PlayerGroup entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPlayerGroupRepository : IRepository<PlayerGroup>
    {
    }
}
