/*
 * Typed repository for AuditGameDescription entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IAuditGameDescriptionRepository : IRepository<AuditGameDescription>
    {
    }
}
