/*
 * Typed repository for CoachGroup entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ICoachGroupRepository : IRepository<CoachGroup>
    {
    }
}
