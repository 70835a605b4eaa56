/*
 * Extends the generic repository for HyperTracker log entries with three read queries: logs with a
 * player, player versions, and one player's logs.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IHyperTrackerLogRepository: IRepository<HyperTrackerLog>
    {
        IEnumerable<HyperTrackerLog> LogsWithPlayer();

        /// <summary>
        /// Returns HyperTrackerLog entities, not a separate version type.
        /// </summary>
        IEnumerable<HyperTrackerLog> PlayersHTVersions();

        IEnumerable<HyperTrackerLog> PlayerLogs(int playerId);
    }
}
