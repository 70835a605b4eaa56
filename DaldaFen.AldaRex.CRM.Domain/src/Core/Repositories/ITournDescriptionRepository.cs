/*
 * Extends the generic repository for tournament descriptions with a room-filtered query and a list
 * of description ids for one room.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITournDescriptionRepository : IRepository<TournamentDescription>
    {
        /// <summary>
        /// pokerRoom is nullable here, while GetIdsByRoom requires a room value.
        /// </summary>
        List<TournamentDescription> GetTournamentDescriptions(PokerRoomEnum? pokerRoom, bool asNotTracking = false,bool fetchNestedObjects=false);
        List<int> GetIdsByRoom(PokerRoomEnum room);
    }
}
