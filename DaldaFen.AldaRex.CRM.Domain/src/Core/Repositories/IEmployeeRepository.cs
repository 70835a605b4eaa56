/*
 * Typed repository for Employee entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IEmployeeRepository : IRepository<Employee>
    {
    }
}
