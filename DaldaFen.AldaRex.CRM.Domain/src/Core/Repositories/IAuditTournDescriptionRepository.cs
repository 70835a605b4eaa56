/*
 * Typed repository for AuditTournDescription entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IAuditTournDescriptionRepository : IRepository<AuditTournDescription>
    {
    }
}
