/*
 * Repository for TeamReport entities that adds nothing to the generic base except exposing the
 * context as SchoolDBContext.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TeamReportRepository : Repository<TeamReport>, ITeamReportRepository
    {
        public TeamReportRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;
    }
}
