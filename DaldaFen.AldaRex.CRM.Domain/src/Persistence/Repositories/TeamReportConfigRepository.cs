/*
 * Repository for TeamReportConfig entities that adds nothing to the generic base beyond exposing
 * the context as SchoolDBContext.
 */
using System.Data.Entity;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TeamReportConfigRepository : Repository<TeamReportConfig>, ITeamReportConfigRepository
    {
        public TeamReportConfigRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;
    }
}
