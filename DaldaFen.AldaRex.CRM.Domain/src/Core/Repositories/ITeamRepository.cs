/*
 * Typed repository for Team entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamRepository : IRepository<Team>
    {
    }
}
