/*
 * Typed repository for Notification entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface INotificationRepository : IRepository<Notification>
    {
    }
}
