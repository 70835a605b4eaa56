/*
 * Typed repository for TeamPlayerRole entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamPlayerRoleRepository : IRepository<TeamPlayerRole>
    {
    }
}
