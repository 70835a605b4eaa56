/*
 * Typed repository for WebToken entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IWebTokenRepository : IRepository<WebToken>
    {
    }
}
