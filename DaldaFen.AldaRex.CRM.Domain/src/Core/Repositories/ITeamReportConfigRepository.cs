/*
 * Typed repository for TeamReportConfig entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamReportConfigRepository : IRepository<TeamReportConfig>
    {
    }
}
