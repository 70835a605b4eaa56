/*
 * Extends the generic repository for team report tournaments with a lookup of the rows matching a
 * list of tournaments.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITeamReportTournamentRepository : IRepository<TeamReportTournament>
    {
        List<TeamReportTournament> GetByTournaments(List<Tournament> tournaments);
    }
}
