/*
 * Typed repository for Organization entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IOrganizationRepository : IRepository<Organization>
    {
    }
}
