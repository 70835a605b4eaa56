/*
 * Finds the team report tournament rows linked to a given set of tournaments.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TeamReportTournamentRepository : Repository<TeamReportTournament>, ITeamReportTournamentRepository
    {
        public TeamReportTournamentRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public List<TeamReportTournament> GetByTournaments(List<Tournament> tournaments)
        {
            // Ids are first copied into a plain list so that Contains can become an IN filter in
            // SQL. An empty list returns no rows, and a null list makes Select throw
            // ArgumentNullException.
            var tournamentsIds = tournaments.Select(x => x.Id).ToList();
            
            var teamReportTournaments = SchoolDBContext.TeamReportTournaments.Where(x => tournamentsIds.Contains(x.TournamentId)).ToList();

            return teamReportTournaments;
        }
    }
}
