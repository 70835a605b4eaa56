/*
 * Extends the generic repository for screen names with lookups by poker room, by name and room,
 * and by player, plus an existence check, a tournament count and an update of last session
 * activity. These lookups return List rather than IEnumerable, and the player lookup also has a
 * Task-returning form.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IScreenNameRepository : IRepository<ScreenName>
    {
        ScreenName GetScreenNameWithTournaments(int id);
        List<ScreenName> GetScreenNames(PokerRoomEnum pokerRoom, bool asNotTracking = false);
        List<ScreenName> GetScreenNames(string screenName, PokerRoomEnum pokerRoom, bool asNotTracking = false);
        /// <summary>
        /// Returns name strings only, not ScreenName entities.
        /// </summary>
        List<string> GetOtherScreenNames(string screenName, PokerRoomEnum pokerRoom);
        void UpdateLastSessionActivity(string screenName);
        List<ScreenName> GetPlayerScreenNames(int playerId, bool asNotTracking = false);
        Task<List<ScreenName>> GetPlayerScreenNamesAsync(int playerId, bool asNotTracking = false);
        /// <summary>
        /// This Exists overload takes a name and a room; it sits beside the inherited
        /// Exists(TEntity), and the compiler picks between them by argument types.
        /// </summary>
        bool Exists(string screenName, PokerRoomEnum pokerRoom);
        int GetTournamentsCount(int screenNameId);
        List<ScreenName> GetAllIncludePlayer(bool asNotTracking = false);
        ScreenName FindScreenName(string screenName, PokerRoomEnum pokerRoom);
    }
}
