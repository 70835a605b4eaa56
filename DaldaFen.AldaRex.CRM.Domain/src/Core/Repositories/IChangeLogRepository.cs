/*
 * Adds a lookup of a single ChangeLog, found by entity id, to the generic repository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IChangeLogRepository : IRepository<ChangeLog>
    {
        ChangeLog GetLastLog(int entityId);
    }
}
