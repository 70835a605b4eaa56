/*
 * Reads tracker log records, either for one player or for all players. It can also return each
 * player's latest application-startup entry. Results are materialised lists, and Player is loaded
 * only where Include asks for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class HyperTrackerLogRepository : Repository<HyperTrackerLog>, IHyperTrackerLogRepository
    {
        public HyperTrackerLogRepository(SchoolDBContext context)
            : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get
            {
                return Context as SchoolDBContext;
            }
        }

        /// <summary>
        /// Returns every log row with its Player, with no filter.
        /// </summary>
        public IEnumerable<HyperTrackerLog> LogsWithPlayer()
        {
            return SchoolDBContext.HyperTrackerLogs.Include(x => x.Player).ToList();
        }

        /// <summary>
        /// Keeps startup logs only, groups them by player and takes the newest by DateTime; groups
        /// are never empty, so each yields one row, sorted by username.
        /// </summary>
        public IEnumerable<HyperTrackerLog> PlayersHTVersions()
        {
            return SchoolDBContext.HyperTrackerLogs
                .Where(x => x.LogType == TrackerLogTypeEnum.ApplicationStartup)
                .GroupBy(x => x.PlayerId)
                .Select(x => x.OrderByDescending(y => y.DateTime).FirstOrDefault())
                .OrderBy(x => x.Player.Username)
                .Include(x => x.Player)
                .ToList();
        }

        public IEnumerable<HyperTrackerLog> PlayerLogs(int playerId)
        {
            return SchoolDBContext.HyperTrackerLogs.Where(x => x.PlayerId == playerId).ToList();
        }
    }
}
