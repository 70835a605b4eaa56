/*
 * Typed repository for UserCredential entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IUserCredentialRepository : IRepository<UserCredential>
    {
    }
}
