/*
 * Repository for Coach entities that adds one query to the generic Repository operations: it finds
 * the players in any group of a given set of coaches.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class CoachRepository : Repository<Coach>, ICoachRepository
    {
        public CoachRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<Player> GetPlayersWithCoaches(List<int> coachIds)
        {
            // The coaches variable holds players. Each selected coach's groups are flattened into
            // their players, and Distinct drops a player shared by two groups or coaches. An empty
            // coachIds list matches no coach, so the result is empty.
            var coaches = SchoolDBContext.Coaches.Include(x => x.Groups)
                .Where(x => coachIds.Contains(x.Id))
                .SelectMany(x => x.Groups.SelectMany(y => y.Players)).Distinct().ToList();
            return coaches;
        }

    }
}
