/*
 * Typed repository for TeamPlayer entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamPlayerRepository : IRepository<TeamPlayer>
    {
    }
}
