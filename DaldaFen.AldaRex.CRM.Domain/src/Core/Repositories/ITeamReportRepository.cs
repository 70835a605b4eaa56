/*
 * Typed repository for TeamReport entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamReportRepository : IRepository<TeamReport>
    {
    }
}
