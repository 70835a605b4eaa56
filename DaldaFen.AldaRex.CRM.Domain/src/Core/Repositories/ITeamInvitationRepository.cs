/*
 * Typed repository for TeamInvitation entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamInvitationRepository : IRepository<TeamInvitation>
    {
    }
}
