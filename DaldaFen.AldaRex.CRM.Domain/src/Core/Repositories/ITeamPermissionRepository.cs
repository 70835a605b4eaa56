/*
 * Typed repository for TeamPermission entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamPermissionRepository : IRepository<TeamPermission>
    {
    }
}
