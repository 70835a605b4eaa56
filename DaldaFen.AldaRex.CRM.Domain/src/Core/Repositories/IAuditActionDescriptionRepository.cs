/*
 * Typed repository for AuditActionDescription entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IAuditActionDescriptionRepository : IRepository<AuditActionDescription>
    {
    }
}
