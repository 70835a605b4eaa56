/*
 * Keeps in-memory snapshots of players, pool periods and screen names, and reloads them from the
 * database on a timer. The constructor's first load runs on the calling thread, so a database
 * failure there reaches the caller. Timer reloads only log their errors and keep the old lists.
 * Each reload builds new lists and swaps the references, and the properties read them without
 * locking.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DaldaFen.AldaRex.CRM.Domain.DataCache
{
    public class DbCache
    {
        /// <summary>
        /// Serializes reloads so the constructor and overlapping timer ticks never rebuild the
        /// snapshots at the same time.
        /// </summary>
        private readonly object _lock = new object();
        private List<Player> _players;
        private List<PoolPeriod> _poolPeriods;
        private List<ScreenName> _screenNames;
        private Timer _timer;

        public DbCache(int refreshRateInSec = 60)
        {
            UpdateCache();
            // A due time of zero fires the first tick right away, so data is loaded twice at
            // startup.
            _timer = new Timer((object state) =>
            {
                try
                {
                    UpdateCache();
                }
                catch (Exception ex)
                {
                    // Keeps the previous snapshot; the next tick tries again.
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                }
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(refreshRateInSec));
        }

        public IReadOnlyList<Player> Players { get => _players; }
        public IReadOnlyList<PoolPeriod> PoolPeriods { get => _poolPeriods; }
        public IReadOnlyList<ScreenName> ScreenNames { get => _screenNames; }

        private void UpdateCache()
        {
            lock (_lock)
            {
                using (var db = new UnitOfWork(new SchoolDBContext(false, false)))
                {
                    _players = db.Players.GetPlayersWithInclude(true, false, false, false, true).OrderBy(x => x.Username).ToList();
                    _poolPeriods = db.PoolPeriods.GetAll(true).OrderByDescending(x => x.PartyPokerBeginDate).ToList();
                }
                // Taken from the players just loaded, so screen names always match the current
                // player snapshot.
                _screenNames = _players.SelectMany(x => x.ScreenNames).OrderBy(x => x.Name).ToList();
            }
        }
    }
}
