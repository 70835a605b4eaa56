/*
 * Typed repository for TeamRolePermission entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamRolePermissionRepository : IRepository<TeamRolePermission>
    {
    }
}
