/*
 * Extends the generic repository for players with queries for players with a contract, the players
 * of one group, and players with chosen related data.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IPlayerRepository : IRepository<Player>
    {
        IEnumerable<Player> GetPlayersWithContract();
        IEnumerable<Player> GetGroupPlayers(int groupId, bool asNotTracking = false);
        /// <summary>
        /// Each of the first four bools is required and named for one related set; only
        /// asNotTracking is optional, defaulting to false.
        /// </summary>
        IEnumerable<Player> GetPlayersWithInclude(bool screenNames, bool affiliate, bool group, bool referrals, bool asNotTracking = false);
    }
}
