/*
 * Typed repository for HyperTrackerStreamLog entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IHyperTrackerStreamLogRepository : IRepository<HyperTrackerStreamLog>
    {
    }
}
