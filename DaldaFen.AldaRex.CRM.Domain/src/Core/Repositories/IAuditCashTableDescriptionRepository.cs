/*
 * Typed repository for AuditCashTableDescription entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IAuditCashTableDescriptionRepository : IRepository<AuditCashTableDescription>
    {
    }
}
