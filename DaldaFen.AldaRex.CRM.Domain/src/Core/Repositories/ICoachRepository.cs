/*
 * Returns players, not coaches, for a list of coach ids, through the coach repository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    using System.Collections.Generic;

    public interface ICoachRepository : IRepository<Coach>
    {
        IEnumerable<Player> GetPlayersWithCoaches(List<int> coachIds);
    }
}
