/*
 * Works out which players leave a pool, snapshots a pool's contract description logs, and stores a
 * per-player, per-multiplier-setup summary of results as JSON on a pool period. PrevNextPoolHelper
 * reads contracts of the previous, selected and next periods and decides which players in the
 * selected pool do not carry over. PoolStructureHelper loads a pool's contract tournament
 * descriptions and gathers each one's counted tournaments. It groups them by the multiplier setup
 * that covers their tournament number and serializes the counts and chip EV sums into
 * StructureJson.
 */
using DaldaFen.AldaRex.CRM.Domain.DataCache;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    /// <summary>
    /// Holds player id lists around one pool period. The constructor fills them through Reload.
    /// </summary>
    public class PrevNextPoolHelper
    {
        public List<int> PrevPoolPlayers { get; private set; }
        public List<int> NextPoolPlayers { get; private set; }
        public List<int> ExitPoolPlayers { get; private set; }

        public PrevNextPoolHelper(int currentPoolId)
        {
            Reload(currentPoolId);
        }

        public void Reload(int selectedPoolId)
        {
            // Previous and next periods come from the cached period list, not from a query.
            var prevId = DataExtensions.GetPreviousPeriod(GlobalPoolContext.DbCache.PoolPeriods, selectedPoolId).Id;
            var nextId = DataExtensions.GetNextPeriod(GlobalPoolContext.DbCache.PoolPeriods, selectedPoolId).Id;
            List<int> prevPoolPlayers;
            List<PokerPoolContract> selectedPoolContracts, nextPoolContracts;
            using (var uow = new UnitOfWork(new SchoolDBContext(false, false)))
            {
                prevPoolPlayers = uow.PokerPoolContracts.GetPoolContracts(prevId, true, false).Select(x => x.UserId).ToList();
                selectedPoolContracts = uow.PokerPoolContracts.GetPoolContracts(selectedPoolId, true, true).ToList();
                nextPoolContracts = uow.PokerPoolContracts.GetPoolContracts(nextId, true, true).ToList();
            }
            // Contracts are judged one by one, so a user with several contracts in the selected
            // pool can be listed more than once.
            var resExitPool = new List<int>();
            foreach (var contr in selectedPoolContracts)
            {
                bool hasProlong = false;
                var uID = contr.UserId;
                // A player stays if this contract auto-prolongs and has an auto-prolonging
                // tournament in a real poker room, meaning any room but None.
                hasProlong = contr.AutoProlongation && contr.Tournaments.Any(x => x.Autoprolongate && x.Description.PokerRoom != PokerRoomEnum.None);
                // A player also stays if the next pool holds a contract of the same user with any
                // real-room tournament.
                if (!hasProlong) hasProlong = nextPoolContracts.Any(x => x.UserId == uID && x.Tournaments.Any(t => t.Description.PokerRoom != PokerRoomEnum.None));
                // A player also stays if such a next-pool contract auto-prolongs and has an
                // auto-prolonging tournament whose room is None.
                if (!hasProlong) hasProlong = nextPoolContracts.Any(x => x.UserId == uID && x.AutoProlongation && x.Tournaments.Any(t => t.Autoprolongate && t.Description.PokerRoom == PokerRoomEnum.None));
                // A player also stays if every tournament here has room None and the user has no
                // next-pool contract. All is true for an empty list, so a contract without
                // tournaments also stays here. Example: a user with a real-room tournament, no
                // auto-prolongation and no next contract exits.
                if (!hasProlong)
                    hasProlong = contr.Tournaments.All(x => x.Description.PokerRoom == PokerRoomEnum.None)
                        && !nextPoolContracts.Any(x => x.UserId == uID);
                if (!hasProlong) resExitPool.Add(uID);
            }
            // The three properties are set only here, so a failure while loading leaves the
            // earlier values in place.
            PrevPoolPlayers = prevPoolPlayers.ToList();
            NextPoolPlayers = nextPoolContracts.Select(x => x.UserId).ToList();
            ExitPoolPlayers = resExitPool;
        }
    }
    public static class PoolLogsHelper
    {
        /// <summary>
        /// Snapshots the pool's contract tournament descriptions as log rows tagged with the pool
        /// id. It throws for an unknown pool and commits only when there are rows.
        /// </summary>
        public static void SavePoolLogs(int poolID)
        {
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var pool = uow.PoolPeriods.FirstOrDefault(x => x.Id == poolID);
                if (pool == null)
                    throw new Exception($"Pool {poolID} doesn't exist.");
                var logs = uow.ContractTournDescriptions.GetPoolDescriptions(poolID, false).Select(x => ContractTournDescriptionLog.From(x, poolID))
                    .ToList();
                if (logs.Count > 0)
                {
                    uow.ContractTournDescriptionLogs.AddRange(logs);
                    uow.Complete();
                }
            }
        }
        /// <summary>
        /// Removes every log row with this PoolId. It does not check that the pool exists and
        /// commits only if rows were found.
        /// </summary>
        public static void DeletePoolLogs(int poolID)
        {
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var logs = uow.ContractTournDescriptionLogs.Find(x => x.PoolId == poolID, false).ToList();
                if (logs.Count > 0)
                {
                    uow.ContractTournDescriptionLogs.RemoveRange(logs);
                    uow.Complete();
                }
            }
        }
    }
    /// <summary>
    /// One entry of StructureJson: the games counted and the chip EV summed for one player under
    /// one multiplier setup. JsonProperty fixes the key names in the stored JSON.
    /// </summary>
    public class StoredPoolStructureItem
    {
        [JsonProperty("multID")]
        public int MultID { get; set; }
        [JsonProperty("playerID")]
        public int PlayerID { get; set; }
        [JsonProperty("gamesCount")]
        public int GamesCount { get; set; }
        [JsonProperty("chipEvSum")]
        public double ChipEvSum { get; set; }
    }
    public static class PoolStructureHelper
    {
        public static void SavePoolStructure(int poolID)
        {
            // The structure is computed before this unit of work opens. GetPoolStructure also
            // checks the pool, so any error there aborts before StructureJson is written.
            var jsonStr = JsonConvert.SerializeObject(GetPoolStructure(poolID));
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var pool = uow.PoolPeriods.FirstOrDefault(x => x.Id == poolID);
                if (pool == null)
                    throw new Exception($"Pool {poolID} doesn't exist.");
                pool.StructureJson = jsonStr;
                uow.Complete();
            }
        }
        /// <summary>
        /// Each contract description gets its own unit of work. Only tournaments with ChipEvWon
        /// set, and not refunded, unregistered or outside the pool, are counted.
        /// </summary>
        private static List<StoredPoolStructureItem> GetPoolStructure(int poolID)
        {
            PoolPeriod pool;
            List<ContractTournDescription> contrTourDescs;
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                pool = uow.PoolPeriods.FirstOrDefault(x => x.Id == poolID);
                if (pool == null)
                    throw new Exception($"Pool {poolID} doesn't exist.");
                contrTourDescs = uow.ContractTournDescriptions.GetPoolDescriptions(poolID, true).ToList();
            }
            var defReportHelper = new PoolReportHelper();
            var res = new List<StoredPoolStructureItem>();
            foreach (var tourDesc in contrTourDescs)
            {
                using (var uow = new UnitOfWork(new SchoolDBContext()))
                {
                    var calcDtRange = defReportHelper.GetCalculationDateRange(pool, tourDesc);
                    var tournaments =
                        uow.Tournaments.GetScreenNameTournaments(tourDesc.ScreenNameId.Value, false, calcDtRange.BeginDate,
                        calcDtRange.EndDate, tourDesc.FirstTournId, tourDesc.LastTournId, null, tourDesc.Description, true)
                        .Where(x => x.Summary.ChipEvWon != null).SkipRefundedAndUnregistered().SkipNotInPool().ToList();
                    var orderedMultSetups = tourDesc.Description.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).ToList();
                    // Items are not merged across descriptions, so one player can have several
                    // items for the same setup.
                    foreach (var resGroupItem in tournaments.GroupBy(x => GetSetup(x.Number, orderedMultSetups)).ToList())
                    {
                        res.Add(new StoredPoolStructureItem()
                        {
                            MultID = resGroupItem.Key.Id,
                            PlayerID = tourDesc.Contract.UserId,
                            ChipEvSum = resGroupItem.Sum(x => (double)x.Summary.ChipEvWon.Value),
                            GamesCount = resGroupItem.Count()
                        });
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Returns the first setup in the descending list whose FirstTournNumber is at most the
        /// tournament number. Example: with setups at 0, 100 and 250, tournament 180 fails 250 and
        /// matches 100. A number below every start throws, and that aborts the whole structure
        /// save.
        /// </summary>
        private static TournamentMultipliersSetup GetSetup(long tournNumber, List<TournamentMultipliersSetup> orderedMultSetups)
        {
            foreach (var item in orderedMultSetups)
            {
                if (tournNumber >= item.FirstTournNumber)
                    return item;
            }
            throw new Exception($"Can't find multipliers setup for tournament number: {tournNumber}");
        }
    }
}
