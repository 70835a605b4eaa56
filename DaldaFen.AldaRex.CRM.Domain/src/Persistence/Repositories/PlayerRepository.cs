/*
 * Loads players from the SchoolDBContext in three ways: with their contracts, by group, or with a
 * caller-chosen set of related entities eagerly included. Each method returns a filled list rather
 * than a deferred query.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class PlayerRepository : Repository<Player>, IPlayerRepository
    {
        public PlayerRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<Player> GetPlayersWithContract()
        {
            // Include loads each player's Contracts in the same query, and players without any
            // contract are still returned.
            var players = this.SchoolDBContext.Players.Include(x => x.Contracts).ToList();
            return players;
        }

        public IEnumerable<Player> GetGroupPlayers(int groupId, bool asNotTracking = false)
        {
            // Both branches apply the same group filter; only change tracking differs, and
            // untracked players are not saved when edited.
            var players =  asNotTracking ? 
                this.SchoolDBContext.Players.AsNoTracking().Where(x => x.GroupId == groupId).ToList() :
                this.SchoolDBContext.Players.Where(x => x.GroupId == groupId).ToList();
            return players;
        }

        public IEnumerable<Player> GetPlayersWithInclude(bool screenNames, bool affiliate, bool group, bool referrals, bool asNotTracking = false)
        {
            // The query is typed as IQueryable<Player> so that the ternary has one type and each
            // Include result can be reassigned to it; AsNoTracking is applied before the includes.
            IQueryable<Player> query = asNotTracking ? this.SchoolDBContext.Players.AsNoTracking() : this.SchoolDBContext.Players;
            // Each true flag adds one Include, so with all four false the players come back with
            // no related data loaded.
            if (screenNames == true)
            {
                query = query.Include(x => x.ScreenNames);
            }
            if (affiliate == true)
            {
                query = query.Include(x => x.Affiliate);
            }
            if (referrals == true)
            {
                query = query.Include(x => x.Referrals);
            }
            if (group == true)
            {
                query = query.Include(x => x.Group);
            }
            return query.ToList();
        }
    }
}
