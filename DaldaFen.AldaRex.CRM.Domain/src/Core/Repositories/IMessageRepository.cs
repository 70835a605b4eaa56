/*
 * Typed repository for Message entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IMessageRepository : IRepository<Message>
    {
    }
}
