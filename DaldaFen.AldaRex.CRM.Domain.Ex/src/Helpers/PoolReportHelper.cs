/*
 * Computes a pool period's results for poker pool contracts and writes them through UnitOfWork.
 * The results are per-stake tournament statistics, per-contract fees, the pool-wide summary, and
 * each stake's profit and staking fee. CalculatePool and CalculateContract load the pool, its
 * neighbouring pools, exchange rates and payment properties in one unit of work. They then run the
 * per-stake step in parallel, then the per-contract fee step, then the pool summary. Each step
 * opens its own unit of work and reads what the earlier steps committed. Tournament lists come
 * from GetCtdAllTourns and audit ranges from GetAuditCoverage, both passed in. Amounts become USD
 * by multiplying by a per-currency rate, and progress goes to two static counters that every
 * instance shares.
 */
using AutoMapper;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Ex.Extensionss;
using DaldaFen.AldaRex.CRM.Domain.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories;
using HandHistories.Objects.Hand;
using HandHistories.Parser.Parsers;
using MoreLinq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    /// <summary>
    /// Instances have no fields of their own. The time zone and both progress counters are static,
    /// so separate instances running at the same time still share one progress pair.
    /// </summary>
    public class PoolReportHelper
    {
        /// <summary>
        /// Builds the conversion table used throughout: multiplying an amount by rates[currency]
        /// gives USD, so EUR maps to the pool's EUR/USD rate and USD maps to 1. For example, 100
        /// EUR at 1.1 becomes 110. Only these two currencies are present, so a stake in any other
        /// currency makes later lookups throw KeyNotFoundException.
        /// </summary>
        private Dictionary<CurrencyEnum, decimal> GetRates(PoolPeriod pool, bool closed = false)
        {
            var rates = new Dictionary<CurrencyEnum, decimal>();

            // The closed flag selects the pool's closed rate instead of the open one;
            // CalculatePool and CalculateContract use it for corrections against the previous
            // pool.
            var exchangeRate = closed ? pool.Settings.ExchangeRateEURUSDClosed : pool.Settings.ExchangeRateEURUSD;

            rates.Add(CurrencyEnum.EUR, (decimal)exchangeRate);
            rates.Add(CurrencyEnum.USD, 1.0m);

            return rates;
        }

        /// <summary>
        /// Resolved once, when the type is initialised, by the Windows zone id. If the host has no
        /// such zone, FindSystemTimeZoneById throws and the class cannot be used at all.
        /// </summary>
        static TimeZoneInfo easternZone =
TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");


        /// <summary>
        /// Converts a UTC instant to Eastern wall-clock time, including daylight-saving shifts.
        /// Pool PokerStars end dates are compared against this value.
        /// </summary>
        public DateTime UtcToEasternTime(DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(utc, easternZone);
        }
        /// <summary>
        /// Removes duplicated tournaments inside the pool's PokerStars date range, optionally only
        /// for one screen name, and commits with the logging variant of Complete.
        /// </summary>
        public void DeleteTournamentDuplicates(int poolId, int? screenNameId = null)
        {
            
            // Pools with an id below 116 return here, before any database context is opened, so
            // nothing is deleted for them.
            if (poolId < 116)
            {
                return;
            }
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var pool = unitOfWork.PoolPeriods.Get(poolId);
                // Both bounds come from the PokerStars dates even though the pool also carries
                // PartyPoker and Winamax dates; a null screenNameId is passed through unchanged.
                unitOfWork.Tournaments.DeleteDuplicatedTournaments(pool.PokerStarsBeginDate, pool.PokerStarsEndDate, screenNameId);
                // The null argument, the method name and a fresh GUID are passed to
                // CompleteWithLogs, so each call is logged under its own identifier.
                unitOfWork.CompleteWithLogs(null, "PoolReportHelper.DeleteTournamentDuplicates", Guid.NewGuid().ToString());
            }
        }
        /// <summary>
        /// Recalculates every contract in a pool. allTournaments must map each stake
        /// (ContractTournDescription) id to its tournaments, as built by GetCtdAllTourns. Stakes
        /// with no entry are calculated with an empty list. Cancellation is checked between
        /// contracts and inside every step, so a cancel can leave earlier stakes and contracts
        /// already committed.
        /// </summary>
        public void CalculatePool(int poolId, ConcurrentDictionary<int, IEnumerable<Tournament>> allTournaments, IEnumerable<AuditDateRange> auditCoverage, bool rakeback, CancellationToken token)
        {
            PoolPeriod pool = null;
            PoolPeriod nextPool = null;
            PoolPeriod previousPool = null;
            List<PokerPoolContract> contracts = null;
            List<ContractTournDescription> stakes = null;
            Dictionary<int, List<PaymentProperties>> usersContractProperties = null;
            Dictionary<int, List<PaymentProperties>> usersCurrentPoolPaymentProperties = null;
            Dictionary<int, List<PaymentProperties>> usersPreviousPoolPaymentProperties = null;
            Dictionary<CurrencyEnum, decimal> currentRates = null;
            Dictionary<CurrencyEnum, decimal> correctionRates = null;

            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                pool = unitOfWork.PoolPeriods.Get(poolId);
                nextPool = unitOfWork.PoolPeriods.GetNextPool(pool.Id);
                previousPool = unitOfWork.PoolPeriods.GetPreviousPool(pool.Id);

                currentRates = GetRates(pool);
                // Corrections revalue last pool's stakes, so they use the previous pool's closed
                // EUR rate. When there is no previous pool, the current pool's closed rate is used
                // instead.
                correctionRates = GetRates(previousPool ?? pool, true);

                contracts = GetPoolPeriodContracts(pool.Id, unitOfWork);
                // Flattens all stakes of all contracts; only their ids are passed on, because
                // CalculateContract reloads each stake in its own unit of work.
                stakes = contracts.SelectMany(x => x.Tournaments).ToList();

                // Payment properties are grouped by user id for three pools. The current pool's
                // use open rates. The next pool's also use the current open rates, and are null
                // when there is no next pool. The previous pool's use the correction rates.
                usersContractProperties = GetUsersContractProperties(pool.Id, currentRates, unitOfWork);
                usersCurrentPoolPaymentProperties = nextPool != null ? GetUsersContractProperties(nextPool.Id, currentRates, unitOfWork) : null;
                usersPreviousPoolPaymentProperties = previousPool != null ? GetUsersContractProperties(previousPool.Id, correctionRates, unitOfWork) : null;
            }
            // One progress step per stake, one per contract and one for the summary, matching the
            // increments made in CalculateContracts, in the loop below and in
            // CalculateSummaryAndUpdateContractData.
            ProgressTotal = stakes.Count() + contracts.Count() + 1;

            // Stake results must be committed before the contract and summary steps, which read
            // them back from the database in fresh units of work.
            CalculateContracts(
                stakes.Select(x => x.Id),
                allTournaments,
                auditCoverage,
                pool,
                rakeback,
                token);

            foreach (var contract in contracts)
            {
                token.ThrowIfCancellationRequested();
                List<PaymentProperties> paymentProperties = null;
                // Prepaid contracts take their pool-fee inputs from the same user's contracts in
                // the next pool, and postpaid ones from the current pool. A user missing from the
                // chosen map gets null, which leaves every fee from that list null.
                if (contract.PoolFeeMode == PoolFeeMode.Prepaid)
                {
                    paymentProperties = usersCurrentPoolPaymentProperties != null && usersCurrentPoolPaymentProperties.Keys.Contains(contract.UserId) ? usersCurrentPoolPaymentProperties[contract.UserId] : null;
                }
                else if (contract.PoolFeeMode == PoolFeeMode.Postpaid)
                {
                    paymentProperties = usersContractProperties != null && usersContractProperties.Keys.Contains(contract.UserId) ? usersContractProperties[contract.UserId] : null;
                }
                else
                {
                    // Any other fee mode stops the whole pool run; stakes already calculated stay
                    // committed.
                    throw new NotImplementedException(contract.PoolFeeMode.ToString());
                }

                // Add-on, subscription, over-EV and other fees always come from the current pool,
                // whatever the fee mode.
                List<PaymentProperties> currentPoolPaymentProperties = null;
                if (usersContractProperties != null)
                {
                    currentPoolPaymentProperties = usersContractProperties.Keys.Contains(contract.UserId) ? usersContractProperties[contract.UserId] : null;
                }
                List<PaymentProperties> previousPoolPaymentProperties = null;
                if (usersPreviousPoolPaymentProperties != null)
                {
                    previousPoolPaymentProperties = usersPreviousPoolPaymentProperties != null && usersPreviousPoolPaymentProperties.Keys.Contains(contract.UserId) ? usersPreviousPoolPaymentProperties[contract.UserId] : null;
                }

                // GetContractsInPool opens its own unit of work for each contract to build the
                // comma-joined list of the user's other contract kinds.
                CalculateMainContractData(contract, pool, nextPool, paymentProperties, currentPoolPaymentProperties, previousPoolPaymentProperties, currentRates, correctionRates, GetContractsInPool(contract), token);
                ProgressCurrent++;
            }

            // The summary is computed once, after every contract's fees are written, because it
            // sums the freshly stored results of all contracts in the pool.
            CalculateSummaryAndUpdateContractData(pool.Id, currentRates, token);
        }

        /// <summary>
        /// Recalculates a single contract and then the whole pool summary, so pool totals and every
        /// stake's profit share reflect the change. The contract must belong to a pool
        /// (PoolId.Value), and allTournaments is keyed by stake id as in CalculatePool.
        /// </summary>
        public void CalculateContract(int contractId, ConcurrentDictionary<int, IEnumerable<Tournament>> allTournaments, IEnumerable<AuditDateRange> auditCoverage, bool rakeback, CancellationToken token)
        {
            PoolPeriod pool = null;
            PoolPeriod nextPool = null;
            PoolPeriod previousPool = null;
            PokerPoolContract contract = null;
            List<PaymentProperties> paymentProperties = null;
            List<PaymentProperties> currentPoolPaymentProperties = null;
            List<PaymentProperties> previousPoolPaymentProperties = null;
            List<ContractTournDescription> stakes = null;
            Dictionary<CurrencyEnum, decimal> currentRates = null;
            Dictionary<CurrencyEnum, decimal> correctionRates = null;



            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                contract = unitOfWork.PokerPoolContracts.Get(contractId);
                stakes = contract.Tournaments.ToList();
                IncludeContractData(contract);
                pool = unitOfWork.PoolPeriods.Get(contract.PoolId.Value);
                nextPool = unitOfWork.PoolPeriods.GetNextPool(pool.Id);
                previousPool = unitOfWork.PoolPeriods.GetPreviousPool(pool.Id);
                currentRates = GetRates(pool);
                correctionRates = GetRates(previousPool ?? pool, true);

                // These are the same fee-mode rules as CalculatePool, but only for this contract's
                // user. Prepaid with no next pool leaves paymentProperties null, and previous-pool
                // properties are null when there is no previous pool.
                if (contract.PoolFeeMode == PoolFeeMode.Prepaid)
                {
                    if (nextPool != null)
                    {
                        paymentProperties = GetUserContractProperties(nextPool.Id, contract.UserId, currentRates, unitOfWork);
                    }
                    currentPoolPaymentProperties = GetUserContractProperties(pool.Id, contract.UserId, currentRates, unitOfWork);
                    previousPoolPaymentProperties = previousPool != null ? GetUserContractProperties(previousPool.Id, contract.UserId, correctionRates, unitOfWork) : null;
                }
                else if (contract.PoolFeeMode == PoolFeeMode.Postpaid)
                {
                    paymentProperties = GetUserContractProperties(pool.Id, contract.UserId, currentRates, unitOfWork);
                    // Postpaid uses the current pool's list both as the pool-fee source and as the
                    // add-on source.
                    currentPoolPaymentProperties = paymentProperties;
                    previousPoolPaymentProperties = previousPool != null ? GetUserContractProperties(previousPool.Id, contract.UserId, correctionRates, unitOfWork) : null;
                }
                else
                {
                    throw new NotImplementedException(contract.PoolFeeMode.ToString());
                }
            }
            // One step per stake, one for the contract and one for the summary.
            ProgressTotal = stakes.Count + 2;

            CalculateContracts(
                stakes.Select(x => x.Id),
                allTournaments,
                auditCoverage,
                pool,
                rakeback,
                token);

            CalculateMainContractData(contract, pool, nextPool, paymentProperties, currentPoolPaymentProperties, previousPoolPaymentProperties, currentRates, correctionRates, GetContractsInPool(contract), token);
            ProgressCurrent++;

            CalculateSummaryAndUpdateContractData(pool.Id, currentRates, token);
        }

        /// <summary>
        /// Runs CalculateContract once per stake id on up to one thread per processor. Each call
        /// opens its own unit of work, so stakes are committed independently. Parallel.ForEach also
        /// observes the token and throws OperationCanceledException once it is cancelled.
        /// </summary>
        private void CalculateContracts(IEnumerable<int> descriptionIds, ConcurrentDictionary<int, IEnumerable<Tournament>> allTournaments, IEnumerable<AuditDateRange> auditCoverage, PoolPeriod pool, bool rakeback, CancellationToken token)
        {
            ParallelOptions po = new ParallelOptions()
            {
                MaxDegreeOfParallelism = Environment.ProcessorCount,
                CancellationToken = token
            };

            Parallel.ForEach(descriptionIds, po, descId =>
            {
                // After cancellation the body skips its work but still counts progress, so the
                // counter keeps moving toward ProgressTotal.
                if (!po.CancellationToken.IsCancellationRequested)
                {
                    // A stake id missing from the dictionary leaves tournaments null; the empty
                    // list then makes the stake's results zero out.
                    allTournaments.TryGetValue(descId, out var tournaments);
                    CalculateContract(descId, tournaments ?? new List<Tournament>(), pool, auditCoverage, rakeback);
                }
                // Interlocked is needed because many threads increment the shared static counter
                // at once.
                Interlocked.Increment(ref ProgressCurrent);
            });
        }

        /// <summary>
        /// Gathers tournaments per stake and keys them by stake id, which is the shape
        /// CalculatePool and CalculateContract expect. TryAdd keeps the first entry if two stakes
        /// share an id.
        /// </summary>
        public ConcurrentDictionary<int, IEnumerable<Tournament>> GetCtdAllTourns(IEnumerable<PokerPoolContract> contracts, bool skipRefundedAndUnregistered = true, CancellationToken token = default)
        {
            ConcurrentDictionary<int, IEnumerable<Tournament>> ctdAllTourns = new ConcurrentDictionary<int, IEnumerable<Tournament>>();

            foreach (var keyValue in GetCtdAllTourns2(contracts, skipRefundedAndUnregistered, token))
            {
                ctdAllTourns.TryAdd(keyValue.Key.Id, keyValue.Value);
            }

            return ctdAllTourns;
        }

        /// <summary>
        /// Fetches each stake's tournaments in parallel, within the stake's calculation date range
        /// and tournament-number bounds. It resets ProgressTotal to the stake count and advances
        /// ProgressCurrent once per stake.
        /// </summary>
        public ConcurrentDictionary<ContractTournDescription, IEnumerable<Tournament>> GetCtdAllTourns2(IEnumerable<PokerPoolContract> contracts, bool skipRefundedAndUnregistered = true, CancellationToken token = default)
        {
            ConcurrentDictionary<ContractTournDescription, IEnumerable<Tournament>> ctdAllTourns = new ConcurrentDictionary<ContractTournDescription, IEnumerable<Tournament>>();
            var stakes = contracts.SelectMany(x => x.Tournaments);

            // The SelectMany is deferred, so it is enumerated here for the count and again by
            // Parallel.ForEach.
            ProgressTotal = stakes.Count();
            // Every contract must be in one pool. Single throws when the contracts span several
            // pools or the list is empty, and PoolId.Value throws when a contract has no pool.
            var poolId = contracts.Select(x => x.PoolId.Value).Distinct().Single();
            
            // The pool is used after its unit of work is disposed, but only for its date fields in
            // GetCalculationDateRange.
            PoolPeriod pool = GetPoolPeriod(poolId);


            var po = new ParallelOptions()
            {
                MaxDegreeOfParallelism = Environment.ProcessorCount,
                CancellationToken = token
            };

            Parallel.ForEach(stakes, po, ct =>
            {
                if (!po.CancellationToken.IsCancellationRequested)
                {
                    var dateRange = GetCalculationDateRange(pool, ct);
                    // ScreenNameId.Value throws for a stake with no screen name; the two numbers
                    // bound the tournament range and may be null.
                    var tournaments = GetTournaments(ct.ScreenNameId.Value, ct.Description, dateRange, ct.FirstTournId, ct.LastTournId, skipRefundedAndUnregistered);
                    // ToList runs the query inside the parallel body, so the dictionary holds
                    // materialised lists keyed by the stake object.
                    ctdAllTourns.TryAdd(ct, tournaments.ToList());
                }
                Interlocked.Increment(ref ProgressCurrent);
            });

            
            return ctdAllTourns;
        }

        /// <summary>
        /// Loads every audit date range, untracked, for all screen names; CalculateContract later
        /// filters them per screen name.
        /// </summary>
        public List<AuditDateRange> GetAuditCoverage()
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                return GetAuditCoverage(unitOfWork, true);
            }
        }
        /// <summary>
        /// Loads the untracked audit ranges of one screen name in a short-lived unit of work.
        /// </summary>
        public List<AuditDateRange> GetAuditCoverage(int scrNameId)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                return GetAuditCoverage(scrNameId,unitOfWork, true);
            }
        }
        /// <summary>
        /// The caller owns the unit of work; asNotTracking is passed straight to the repository.
        /// </summary>
        public List<AuditDateRange> GetAuditCoverage(UnitOfWork unitOfWork, bool asNotTracking)
        {
            return unitOfWork.AuditDateRanges.GetAll(asNotTracking).ToList();
        }
        /// <summary>
        /// Filters by screen name in the repository query and materialises the result before
        /// returning.
        /// </summary>
        public List<AuditDateRange> GetAuditCoverage(int scrNameId, UnitOfWork unitOfWork, bool asNotTracking)
        {
            return unitOfWork.AuditDateRanges.Find(x => x.ScreenNameId == scrNameId, asNotTracking).ToList();
        }

        /// <summary>
        /// Both branches drop tournaments not in the pool; refunded and unregistered ones are
        /// dropped only when the flag is set. The bounds come from the stake's date range and
        /// optional first and last tournament numbers.
        /// </summary>
        private IEnumerable<Tournament> GetTournaments(
            int scrNameId,
            TournamentDescription desc,
            DateRange dateRange,
            long? fromNumber,
            long? toNumber,
            bool skipRefundedAndUnregistered)
        {
            IEnumerable<Tournament> tournaments;

            if (skipRefundedAndUnregistered)
            {
                using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    // The query is built inside the using block, and the returned sequence is
                    // enumerated by the caller, which in GetCtdAllTourns2 calls ToList.
                    tournaments = unitOfWork.Tournaments
                        .GetScreenNameTournaments(scrNameId, true, dateRange.BeginDate, dateRange.EndDate, fromNumber, toNumber, null, desc)
                        .SkipRefundedAndUnregistered()
                        .SkipNotInPool();
                }
            }
            else
            {
                using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    tournaments = unitOfWork.Tournaments
                        .GetScreenNameTournaments(scrNameId, true, dateRange.BeginDate, dateRange.EndDate, fromNumber, toNumber, null, desc)
                        .SkipNotInPool();
                }
            }

            return tournaments;
        }

        /// <summary>
        /// Loads a pool's contracts through its ContractsOld collection and runs
        /// IncludeContractData on each. FirstOrDefault returning null would throw here, so the pool
        /// id must exist.
        /// </summary>
        private List<PokerPoolContract> GetPoolPeriodContracts(int poolId, UnitOfWork unitOfWork)
        {
            var contracts = unitOfWork.PoolPeriods.FirstOrDefault(x => x.Id == poolId).ContractsOld.ToList();
            contracts.ForEach(cnt =>
            {
                IncludeContractData(cnt);
            });

            return contracts;
        }

        private void IncludeContractData(PokerPoolContract contract)
        {
            var screenNames = (contract.User as Player).ScreenNames.ToList();
            var descriptions = contract.Tournaments.Select(x => x.Description).ToList();
            contract.Tournaments.ForEach(y =>
            {
                var multipliersSetups = y.Description.MultipliersSetups.ToList();
            });
        }

        /// <summary>
        /// Calculates one stake in its own unit of work. It writes the All and Reliable results,
        /// the audit-coverage label and verification status, and the per-category game counts, then
        /// commits once.
        /// </summary>
        private void CalculateContract(int descriptionId, IEnumerable<Tournament> tournaments, PoolPeriod pool, IEnumerable<AuditDateRange> auditCoverage, bool rakeback)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var desc = unitOfWork.ContractTournDescriptions.Get(descriptionId);
                var dateRange = GetCalculationDateRange(pool, desc);
                // Keeps only the audit ranges of this stake's screen name; ScreenNameId.Value
                // throws when the stake has none.
                var coverage = auditCoverage.Where(x => x.ScreenNameId == desc.ScreenNameId.Value).ToList();
                decimal totalRake = 0m, totalRewards = 0m;

                // Rake and rewards are queried only when rakeback is on and the stake is not
                // locked. Otherwise both stay 0, and a locked stake's results are left untouched
                // by CalculateMainStakeData anyway.
                if (rakeback && !desc.PoolContractDetails.IsLocked)
                {
                    totalRake = unitOfWork.AuditRecords.GetTotalRake(desc.ScreenName.Id, dateRange.BeginDate, dateRange.EndDate);
                    totalRewards = unitOfWork.AuditRecords.GetTotalRewards(desc.ScreenName.Id, dateRange.BeginDate, dateRange.EndDate);
                }

                // Called twice, once per filter. Each call writes its own result set, and both
                // overwrite the same stored EvWinnigs and NetWon values.
                CalculateMainStakeData(
                    desc,
                    ReliableFilterEnum.All,
                    tournaments,
                    rakeback,
                    totalRake,
                    totalRewards);

                CalculateMainStakeData(
                    desc,
                    ReliableFilterEnum.Reliable,
                    tournaments,
                    rakeback,
                    totalRake,
                    totalRewards);

                // Manual stakes get no coverage label and no verification status; their
                // AuditCoverage is cleared instead.
                if (!desc.PoolContractDetails.IsManual)
                {
                    // With ranges sorted by end date, this picks the latest-ending range that
                    // starts before the stake's end. A null stake EndDate makes the lifted
                    // comparison false, so both queries find nothing and the label becomes
                    // undefined.
                    AuditDateRange dt = (from x in coverage.OrderBy((AuditDateRange x) => x.EndDate)
                                         where x.BeginDate < desc.EndDate
                                         select x).LastOrDefault();
                    if (dt == null)
                    {
                        // If no range starts before the stake's end, the earliest-ending range
                        // that starts on or after it is used instead.
                        dt = (from x in coverage.OrderBy((AuditDateRange x) => x.EndDate)
                              where x.BeginDate >= desc.EndDate
                              select x).FirstOrDefault();
                    }
                    AuditDateRange auditDateRange = dt;
                    if (auditDateRange != null)
                    {
                        // The label shows the chosen range as a begin day and an end day with
                        // time, for example 01.02.yyyy - 28.02.yyyy 23:59 in shape.
                        desc.PoolContractDetails.AuditCoverage = $"{auditDateRange.BeginDate:dd.MM.yyyy} - {auditDateRange.EndDate:dd.MM.yyyy HH:mm}";
                    }
                    else
                    {
                        desc.PoolContractDetails.AuditCoverage = "undefined";
                    }

                    // Verification uses the resolved calculation date range and the pool's
                    // AuditCoverage day allowance, not the stake's own nullable dates.
                    SetVerificationStatus(desc, tournaments.ToList(), coverage, dateRange, pool.Settings.AuditCoverage);
                }
                else
                {
                    desc.PoolContractDetails.AuditCoverage = null;
                }

                // These counters are recomputed on every run from the full tournament list, even
                // for locked or manual stakes.
                desc.PoolContractDetails.IPokerSplitYesCount = tournaments.Count((Tournament x) => x.IPokerSplit == IPokerSplit.Yes);
                desc.PoolContractDetails.IPokerSplitMaybeCount = tournaments.Count((Tournament x) => x.IPokerSplit == IPokerSplit.Maybe);
                // One counter per algorithm mode 1 to 10; tournaments with any other mode are not
                // counted in any of them.
                desc.PoolContractDetails.AlgoGamesCount.Algo01 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 1);
                desc.PoolContractDetails.AlgoGamesCount.Algo02 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 2);
                desc.PoolContractDetails.AlgoGamesCount.Algo03 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 3);
                desc.PoolContractDetails.AlgoGamesCount.Algo04 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 4);
                desc.PoolContractDetails.AlgoGamesCount.Algo05 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 5);
                desc.PoolContractDetails.AlgoGamesCount.Algo06 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 6);
                desc.PoolContractDetails.AlgoGamesCount.Algo07 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 7);
                desc.PoolContractDetails.AlgoGamesCount.Algo08 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 8);
                desc.PoolContractDetails.AlgoGamesCount.Algo09 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 9);
                desc.PoolContractDetails.AlgoGamesCount.Algo10 = tournaments.Count((Tournament x) => x.Summary.AlgorithmMode == 10);
                desc.PoolContractDetails.NoChipEVGamesCount = tournaments.Count((Tournament x) => !x.Summary.ChipEvWon.HasValue);
                desc.PoolContractDetails.HHClientCount = tournaments.Count((Tournament x) => x.HandHistoryVerification == ImportDataSource.Client);
                desc.PoolContractDetails.AuditNoneCount = tournaments.Count((Tournament x) => x.AuditHistoryVerification == ImportDataSource.None);
                // Fake coverage means a registration time inside a known audit range with no audit
                // history for the tournament; see IsFakeCoverage.
                desc.PoolContractDetails.FakeCoverageCount = tournaments.Count((Tournament x) => IsFakeCoverage(x, coverage));
                desc.PoolContractDetails.IncompleteGamesCount = tournaments.Count((Tournament x) => x.IsComplete != true);
                // A tournament is unreliable if it is incomplete, has no chip EV, uses algorithm
                // mode 2, or has fake coverage. Any one of these is enough, so a tournament is
                // never counted twice.
                desc.PoolContractDetails.UnreliableGamesCount = tournaments.Count((Tournament x) => x.IsComplete != true || !x.Summary.ChipEvWon.HasValue || x.Summary.AlgorithmMode == 2 || IsFakeCoverage(x, coverage));
                // Stays null when no tournament has IsCalcError set at all. Otherwise it counts
                // the true values, so IsCalcError values {null, false, true} give 1.
                desc.CalcErrorCount = (tournaments.Any((Tournament x) => x.IsCalcError.HasValue) ? new int?(tournaments.Count((Tournament x) => x.IsCalcError == true)) : null);
                unitOfWork.Complete();
            }
        }

        /// <summary>
        /// Reloads the pool and its contracts in a fresh unit of work, so it sees results committed
        /// by the stake and contract steps. It computes the pool summary first, then each stake's
        /// profit and swing share, then staking fees, and commits once at the end.
        /// </summary>
        private void CalculateSummaryAndUpdateContractData(int poolId, Dictionary<CurrencyEnum, decimal> currentRates, CancellationToken token)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var pool = unitOfWork.PoolPeriods.Get(poolId);
                // The two boolean arguments are passed straight to the repository; the same call
                // with other flags is used in GetUsersContractProperties.
                var contracts = unitOfWork.PokerPoolContracts.GetPoolContracts(poolId, false, false);
                token.ThrowIfCancellationRequested();

                // Must precede the stake loops, because profit and swing share divide by pool
                // totals that CalculateSummary writes into pool.Result.
                CalculateSummary(pool, contracts, currentRates);

                foreach (var contract in contracts)
                {
                    token.ThrowIfCancellationRequested();

                    // The contract's highest USD buy-in, used for the staking tiers. Max throws if
                    // the contract has no stakes.
                    var contractRealMaxStake = contract.Tournaments.Max(x => x.Description.BuyinTotalValue * currentRates[x.Description.BuyinCurrency]);
                    // If any stake of the contract has a jackpot EV in a result set, jackpot
                    // figures are forced for every Winamax SpinAndGo stake of that contract in the
                    // same set.
                    var jackpotForceCalculationAll = contract.Tournaments.Any(d => d.PoolContractDetails.AllResults.WinamaxJackpotEvWon != null);
                    var jackpotForceCalculationReliable = contract.Tournaments.Any(d => d.PoolContractDetails.ReliableResults.WinamaxJackpotEvWon != null);

                    foreach (var tournament in contract.Tournaments)
                    {
                        CalculateStakeDataAfterSummary(contract, tournament, tournament.PoolContractDetails.AllResults, pool, currentRates, jackpotForceCalculationAll);
                        CalculateStakeDataAfterSummary(contract, tournament, tournament.PoolContractDetails.ReliableResults, pool, currentRates, jackpotForceCalculationReliable);
                        CalculateSwingShare(pool, tournament, tournament.PoolContractDetails.AllResults, currentRates, ReliableFilterEnum.All);
                        CalculateSwingShare(pool, tournament, tournament.PoolContractDetails.ReliableResults, currentRates, ReliableFilterEnum.Reliable);
                    }

                    // A second pass is needed because the staking inputs sum Profit and
                    // RakeBackCustom over all of the contract's stakes, and Profit is only set for
                    // every stake once the first loop has finished.
                    foreach (var tournament in contract.Tournaments)
                    {
                        // The four local functions convert one stake's result sum to USD; they
                        // differ only in the result set used and in using EV or Profit.
                        decimal GetProfitValue(ContractTournDescription x)
                        {
                            return ((x.PoolContractDetails.AllResults.EvDealHyperEvWonCustom +
                                    x.PoolContractDetails.AllResults.RakeBackCustom) *
                                    currentRates[x.Description.BuyinCurrency]);
                        }

                        decimal GetProfitValueReliable(ContractTournDescription x)
                        {
                            return ((x.PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom +
                                    x.PoolContractDetails.ReliableResults.RakeBackCustom) *
                                    currentRates[x.Description.BuyinCurrency]);
                        }

                        decimal GetProfitValue2(ContractTournDescription x)
                        {
                            return ((x.PoolContractDetails.AllResults.Profit + x.PoolContractDetails.AllResults.RakeBackCustom) * currentRates[x.Description.BuyinCurrency]);
                        }

                        decimal GetProfitValue2Reliable(ContractTournDescription x)
                        {
                            return ((x.PoolContractDetails.ReliableResults.Profit + x.PoolContractDetails.ReliableResults.RakeBackCustom) * currentRates[x.Description.BuyinCurrency]);
                        }

                        // The staking tier is chosen from the contract's summed EV plus custom
                        // rakeback, while the fee is charged on summed Profit plus custom
                        // rakeback. Both sums are the same for every stake of the contract.
                        var conditionValue = contract.Tournaments.Sum(GetProfitValue);
                        var stakingProfit = contract.Tournaments.Sum(GetProfitValue2);
                        CalculateStaking(conditionValue, stakingProfit, contract, tournament, tournament.PoolContractDetails.AllResults, contractRealMaxStake, currentRates);
                        conditionValue = contract.Tournaments.Sum(GetProfitValueReliable);
                        stakingProfit = contract.Tournaments.Sum(GetProfitValue2Reliable);
                        CalculateStaking(conditionValue, stakingProfit, contract, tournament, tournament.PoolContractDetails.ReliableResults, contractRealMaxStake, currentRates);
                    }
                }

                // Both result sets carry the pool's configured fund forward unchanged.
                pool.Result.AllResults.NextMonthFund = pool.Settings.Fund;
                pool.Result.ReliableResults.NextMonthFund = pool.Settings.Fund;
                // Local server time, not Eastern or UTC.
                pool.Result.LastCalculatedDate = DateTime.Now;

                // The single progress step for the summary counted in ProgressTotal.
                Interlocked.Increment(ref ProgressCurrent);

                unitOfWork.Complete();
            }

            
        }

        /// <summary>
        /// Fills one result set (All or Reliable) of a stake from its tournaments, then derives
        /// buy-ins, EV-deal figures and custom rakeback. The summed block runs only for unlocked
        /// stakes. The derived lines after it run on every call, using whatever GamesCount and sums
        /// are stored.
        /// </summary>
        public void CalculateMainStakeData(ContractTournDescription stake, ReliableFilterEnum reliable, IEnumerable<Tournament> tourns, bool rakeback, decimal totalRake, decimal totalRewards)
        {
            // GetResult returns the result object for the filter, and every write through d
            // changes that set in place.
            var d = stake.PoolContractDetails.GetResult(reliable);
            decimal tournamentsEvDealNetWonSystemSum = 0;
            decimal tournamentsNetWonSum = 0;
            // The system sums always use AllCalcSummary, whatever the filter. EV winnings here are
            // PoolEV plus buy-ins, for example 120 plus 500 gives 620.
            if (tourns.Count() > 0)
            {
                tournamentsEvDealNetWonSystemSum = tourns.Sum(x => x.Summary.AllCalcSummary.PoolEV ?? 0) + tourns.Sum(x => x.Summary.Buyins);
                tournamentsNetWonSum = tourns.Sum(x => x.Summary.AllCalcSummary.PoolNW ?? 0);
            }
            // Recalculates unless the stake is locked. A manual stake is recalculated only when
            // its stored EvWinnigs and NetWon are both set and at least one differs from the fresh
            // sums after CustomTruncate(2). A manual stake with either value null keeps its manual
            // figures.
            if (!stake.PoolContractDetails.IsLocked && (!stake.PoolContractDetails.IsManual || (stake.EvWinnigs.HasValue && stake.NetWon.HasValue && !(stake.EvWinnigs == tournamentsEvDealNetWonSystemSum.CustomTruncate(2) && stake.NetWon == tournamentsNetWonSum.CustomTruncate(2)))))
            {
                // Recalculation clears the manual mark, so later runs keep recalculating this
                // stake until it is edited again.
                stake.PoolContractDetails.IsManual = false;
                stake.PoolContractDetails.LastChanges = $"[Pool Calculation] {DateTime.Now:dd.MM.yyyy HH.mm} MSK";
                if (tourns.Count() > 0)
                {
                    d.GamesCount = tourns.Count();
                    //
                    // Сумма выигрышей чипами 
                    //
                    d.ChipEvWon = tourns.Sum(x => x.Summary.GetResult(reliable).EvChips ?? 0);
                    //
                    // Выигрыш в рублях / долларах / евро без учета рейка
                    //
                    d.MoneyNetWon = tourns.Sum(x => x.Summary.GetResult(reliable).NetWon ?? 0);

                    d.MoneyNetWonCustom = tourns.Sum(x => x.Summary.GetResult(reliable).PoolNW ?? 0);
                    //
                    // Сумма Hyper EV в рублях / долларах / евро
                    // 
                    d.HyperEvWon = tourns.Sum(x => x.Summary.GetResult(reliable).HyperEV ?? 0);

                    d.HyperEvWonWithTopJack = tourns.Sum(x => x.Summary.HyperEvWonWithTopJack ?? 0);

                    d.HyperEvWonCustom = tourns.Sum(x => x.Summary.GetResult(reliable).PoolEV ?? 0);

                    //
                    // Summary
                    //
                    d.RakeValue = tourns.Sum(x => x.Buyin.RakeValue);

                    // The jackpot sums stay null when no tournament has the value, instead of
                    // becoming 0. That null is what CalculateSummaryAndUpdateContractData tests to
                    // decide on forced jackpot calculation.
                    d.WinamaxJackpotEvWon = tourns.Any(x => x.Summary.WinamaxJackpotEvWon != null) ? tourns.Sum(x => x.Summary.WinamaxJackpotEvWon ?? 0) : (decimal?)null;
                    d.WinamaxJackpotNetWon = tourns.Any(x => x.Summary.WinamaxJackpotNetWon != null) ? tourns.Sum(x => x.Summary.WinamaxJackpotNetWon ?? 0) : (decimal?)null;

                    if (rakeback)
                    {
                        // Rewards are shared out by this stake's part of the screen name's total
                        // rake. For example, rewards 200, total rake 1000 and stake rake 250 give
                        // 50. Zero total rake gives 0. With rakeback off, RakeBack keeps its
                        // previous value.
                        d.RakeBack = totalRake > 0 ? totalRewards * (tourns.Sum(x => x.Buyin.RakeValue) / totalRake) : 0;
                    }
                }
                else
                {
                    // No tournaments zeroes every sum and sets the jackpot values to null, so an
                    // emptied stake does not keep old results.
                    d.GamesCount = 0;
                    d.RakeBack = 0;
                    d.ChipEvWon = 0;
                    d.HyperEvWon = 0;
                    d.HyperEvWonCustom = 0;
                    d.HyperEvWonWithTopJack = 0;
                    d.MoneyNetWon = 0;
                    d.MoneyNetWonCustom = 0;
                    d.RakeValue = 0;

                    d.WinamaxJackpotEvWon = null;
                    d.WinamaxJackpotNetWon = null;
                }
            }

            // These stored totals are overwritten on every call, even for locked stakes, and are
            // the baseline the manual check above compares against on the next run.
            stake.EvWinnigs = tourns.Count() > 0 ? tourns.Sum(x => x.Summary.AllCalcSummary.PoolEV ?? 0) + tourns.Sum(x => x.Summary.Buyins) : 0;
            stake.NetWon = tourns.Count() > 0 ? tourns.Sum(x => x.Summary.AllCalcSummary.PoolNW ?? 0) : 0;
            // The involvement share of the full buy-ins. For example, 10 games at 50 with
            // involvement 0.5 give 250.
            d.Buyins = (stake.Description.BuyinTotalValue * d.GamesCount) * (decimal)stake.Involvement;

            // Adds back the stake's rake share. For example, RakeShare 0.5, rake 100 and
            // involvement 0.8 add 40 to both custom EV-deal figures.
            d.EvDealMoneyNetWonCustom = d.MoneyNetWonCustom + (stake.PoolContractDetails.RakeShare * d.RakeValue * (decimal)stake.Involvement);
            d.EvDealHyperEvWonCustom = d.HyperEvWonCustom + (stake.PoolContractDetails.RakeShare * d.RakeValue * (decimal)stake.Involvement);
            // EvWinnings includes buy-ins, so EvWinnings minus Buyins equals
            // EvDealHyperEvWonCustom.
            d.EvWinnings = d.EvDealHyperEvWonCustom + d.Buyins;
            // Average chip EV per game; 0 when there are no games, to avoid dividing by zero.
            d.ChipEVGames = d.GamesCount != 0 ? d.ChipEvWon / (decimal)d.GamesCount : 0;
            // Custom rakeback subtracts the full rake share, without the involvement factor used
            // above.
            d.RakeBackCustom = d.RakeBack - (d.RakeValue * stake.PoolContractDetails.RakeShare);
        }

        /// <summary>
        /// Derives one set of USD fee figures for a contract and copies it onto every stake of the
        /// contract in the database. Each paymentProperties entry describes one contract of the
        /// same user. Fees are summed, take the maximum, or take the last value over these entries,
        /// depending on the fee, so every contract of a user can end up with the same fees.
        /// </summary>
        private void CalculateMainContractData(PokerPoolContract contract, PoolPeriod currentPool, PoolPeriod nextPool, List<PaymentProperties> paymentProperties, List<PaymentProperties> currentPoolPaymentProperties, List<PaymentProperties> previousPoolPaymentProperties, Dictionary<CurrencyEnum, decimal> currentRates, Dictionary<CurrencyEnum, decimal> correctionRates, string otherContracts, CancellationToken token)
        {
            decimal? aliasFeeUsd = null;
            decimal? customMultiplierFeeUsd = null;
            decimal? partialMemberFeeUsd = null;
            decimal? poolFeeUsd = null;
            decimal? reloadFeeUsd = null;
            decimal? poolDiscountPercentage = null;
            decimal? addonFeeUsd = null;
            string addonFeeComment = null;
            decimal? subscrFeeUsd = null;
            string subscrFeeComment = null;
            decimal? overEvFeeUsd = null;
            string overEvFeeComment = null;
            decimal? otherFeeUsd = null;
            string otherFeeComment = null;
            decimal? correctionUsd = null;

            // A null or empty list leaves all pool, alias, reload, partial-member and
            // custom-multiplier fees null, which is stored as null rather than 0.
            if (paymentProperties != null && paymentProperties.Count > 0)
            {
                foreach (var paymentProperty in paymentProperties)
                {
                    token.ThrowIfCancellationRequested();

                    // Each contract with a partial-involvement stake adds 30% of its max stake in
                    // USD. For example, max stakes of 50 and 100 USD give 45.
                    if (paymentProperty.HasPartialMember && paymentProperty.MaxStake != 0)
                    {
                        partialMemberFeeUsd = partialMemberFeeUsd.HasValue ? partialMemberFeeUsd + 0.3m * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency] : 0.3m * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency];
                    }
                    // A fixed pool fee overwrites any earlier value, so the last fixed entry wins.
                    if (paymentProperty.PoolFeeStrategy == PaymentStrategy.Fixed)
                    {
                        poolFeeUsd = paymentProperty.PoolFeeStrategyFixed.FeeAmount * currentRates[paymentProperty.PoolFeeStrategyFixed.FeeCurrency];
                    }
                    else if (paymentProperty.PoolFeeStrategy == PaymentStrategy.Standard)
                    {
                        if (paymentProperty.MaxStake != 0)
                        {
                            // The standard fee is GetPoolFee on the max stake in its own currency,
                            // converted to USD, and the largest across contracts is kept. A zero
                            // MaxStake, meaning no stake passed the game-count threshold, adds
                            // nothing.
                            poolFeeUsd = !poolFeeUsd.HasValue ? GetPoolFee(paymentProperty.MaxStakeRoom, paymentProperty.MaxStake) * currentRates[paymentProperty.MaxStakeCurrency] : Math.Max(poolFeeUsd.Value, GetPoolFee(paymentProperty.MaxStakeRoom, paymentProperty.MaxStake) * currentRates[paymentProperty.MaxStakeCurrency]);
                            if (paymentProperty.PoolFeeStrategyStandard.Discount)
                            {
                                // The reported discount is the largest seen. For example, a fee of
                                // 100 with a 0.1 discount becomes 90.
                                poolDiscountPercentage = !poolDiscountPercentage.HasValue ? paymentProperty.PoolFeeStrategyStandard.DiscountPtg : Math.Max(poolDiscountPercentage.Value, paymentProperty.PoolFeeStrategyStandard.DiscountPtg);
                                poolFeeUsd *= 1 - paymentProperty.PoolFeeStrategyStandard.DiscountPtg;
                            }
                        }
                    }
                    else
                    {
                        throw new NotImplementedException("PoolFeeStrategy");
                    }
                    if (paymentProperty.HasAlias)
                    {
                        if (paymentProperty.AliasFeeStrategy == PaymentStrategy.Fixed)
                        {
                            aliasFeeUsd = paymentProperty.AliasFeeStrategyFixed.FeeAmount * currentRates[paymentProperty.AliasFeeStrategyFixed.FeeCurrency];
                        }
                        else if (paymentProperty.AliasFeeStrategy == PaymentStrategy.Standard)
                        {
                            if (paymentProperty.MaxStake != 0)
                            {
                                // The standard alias fee adds 50% of each contract's max stake in
                                // USD, then applies that contract's discount to the running total.
                                aliasFeeUsd = aliasFeeUsd.HasValue ? aliasFeeUsd + 0.5m * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency] : 0.5m * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency];
                                if (paymentProperty.AliasFeeStrategyStandard.Discount)
                                {
                                    aliasFeeUsd *= 1 - paymentProperty.AliasFeeStrategyStandard.DiscountPtg;
                                }
                            }
                        }
                        else
                        {
                            throw new NotImplementedException("AliasFeeStrategy");
                        }
                    }

                    if (paymentProperty.HasReload)
                    {
                        if (paymentProperty.ReloadFeeStrategy == PaymentStrategy.Fixed)
                        {
                            reloadFeeUsd = paymentProperty.ReloadFeeStrategyFixed.FeeAmount * currentRates[paymentProperty.ReloadFeeStrategyFixed.FeeCurrency];
                        }
                        else if (paymentProperty.ReloadFeeStrategy == PaymentStrategy.Standard)
                        {
                            if (paymentProperty.MaxStake != 0)
                            {
                                // The standard reload fee is three times the max stake for pools
                                // whose PokerStars begin date is on or after the cutoff in this
                                // line, and twice it otherwise. A max stake of 50 USD gives 150 or
                                // 100, and the largest across contracts is kept.
                                var rate = paymentProperty.Pool.PokerStarsBeginDate >= new DateTime(2022, 10, 01) ? 3 : 2;
                                reloadFeeUsd = !reloadFeeUsd.HasValue ? rate * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency] : Math.Max(reloadFeeUsd.Value, rate * paymentProperty.MaxStake * currentRates[paymentProperty.MaxStakeCurrency]);
                                if (paymentProperty.ReloadFeeStrategyStandard.Discount)
                                {
                                    reloadFeeUsd *= 1 - paymentProperty.ReloadFeeStrategyStandard.DiscountPtg;
                                }
                            }
                        }
                        else
                        {
                            throw new NotImplementedException("ReloadFeeStrategy");
                        }
                    }
                    // The custom-multiplier fee is either the last fixed amount, or 100% of each
                    // contract's max custom-multiplier stake in USD, summed and then discounted.
                    if (paymentProperty.CustomMultFeeStrategy == PaymentStrategy.Fixed)
                    {
                        customMultiplierFeeUsd = paymentProperty.CustomMultFeeStrategyFixed.FeeAmount * currentRates[paymentProperty.CustomMultFeeStrategyFixed.FeeCurrency];
                    }
                    else if (paymentProperty.CustomMultFeeStrategy == PaymentStrategy.Standard && paymentProperty.MaxCustomMultStake != 0)
                    {
                        customMultiplierFeeUsd = customMultiplierFeeUsd.HasValue ? customMultiplierFeeUsd + 1m * paymentProperty.MaxCustomMultStake * currentRates[paymentProperty.MaxCustomMultStakeCurrency] : 1m * paymentProperty.MaxCustomMultStake * currentRates[paymentProperty.MaxCustomMultStakeCurrency];
                        if (paymentProperty.CustomMultFeeStrategyStandard.Discount)
                        {
                            customMultiplierFeeUsd *= 1 - paymentProperty.CustomMultFeeStrategyStandard.DiscountPtg;
                        }
                    }
                }
            }

            // These entries always describe the current pool's contracts of the user, whatever the
            // fee mode.
            if (currentPoolPaymentProperties != null && currentPoolPaymentProperties.Count > 0)
            {
                foreach (var paymentProperty in currentPoolPaymentProperties)
                {
                    token.ThrowIfCancellationRequested();

                    if (paymentProperty.HasAddon)
                    {
                        // Add-ons from all contracts are summed in USD, and non-blank comments are
                        // joined with a semicolon, so a then b becomes a; b.
                        addonFeeUsd = (addonFeeUsd ?? 0) + paymentProperty.AddonFee.FeeAmount * currentRates[paymentProperty.AddonFee.FeeCurrency];

                        if (!string.IsNullOrWhiteSpace(addonFeeComment) && !string.IsNullOrWhiteSpace(paymentProperty.AddonFeeComment))
                        {
                            addonFeeComment += "; " + paymentProperty.AddonFeeComment;
                        }
                        else if (!string.IsNullOrWhiteSpace(paymentProperty.AddonFeeComment))
                        {
                            addonFeeComment = paymentProperty.AddonFeeComment;
                        }
                    }
                    if (paymentProperty.HasSubscription)
                    {
                        subscrFeeUsd = (subscrFeeUsd ?? 0) + paymentProperty.SubscrFee.FeeAmount * currentRates[paymentProperty.SubscrFee.FeeCurrency];

                        if (!string.IsNullOrWhiteSpace(subscrFeeComment) && !string.IsNullOrWhiteSpace(paymentProperty.SubscrFeeComment))
                        {
                            subscrFeeComment += "; " + paymentProperty.SubscrFeeComment;
                        }
                        else if (!string.IsNullOrWhiteSpace(paymentProperty.SubscrFeeComment))
                        {
                            subscrFeeComment = paymentProperty.SubscrFeeComment;
                        }
                    }
                    // Over-EV and other fees are not summed: the last contract with a non-zero
                    // amount sets both the USD value and its comment.
                    if (paymentProperty.OverEvFee.FeeAmount != 0)
                    {
                        overEvFeeUsd = paymentProperty.OverEvFee.FeeAmount * currentRates[paymentProperty.OverEvFee.FeeCurrency];
                        overEvFeeComment = paymentProperty.OverEvFeeComment;
                    }
                    if (paymentProperty.OtherFee.FeeAmount != 0)
                    {
                        otherFeeUsd = paymentProperty.OtherFee.FeeAmount * currentRates[paymentProperty.OtherFee.FeeCurrency];
                        otherFeeComment = paymentProperty.OtherFeeComment;
                    }
                }
            }

            // The correction compares each of last pool's stakes, using Reliable results only,
            // with its closed snapshot.
            if (previousPoolPaymentProperties != null && previousPoolPaymentProperties.Count > 0)
            {
                foreach (var paymentProperty in previousPoolPaymentProperties)
                {
                    token.ThrowIfCancellationRequested();

                    foreach (var stake in paymentProperty.Stakes)
                    {
                        var currentHyperEvWon = stake.PoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealHyperEvWonCustom;
                        var currentNetWon = stake.PoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealMoneyNetWonCustom;
                        var closedHyperEvWon = stake.ClosedPoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealHyperEvWonCustom;
                        var closedNetWon = stake.ClosedPoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealMoneyNetWonCustom;

                        // A stake contributes only when its EV-deal EV or EV-deal net won changed
                        // since the snapshot, so an unchanged pool leaves the correction null, not
                        // 0.
                        if (currentHyperEvWon != closedHyperEvWon || currentNetWon != closedNetWon)
                        {
                            correctionUsd = correctionUsd ?? 0;
                            // Adds the EV change minus the net-won change, at the correction rate.
                            // For example, EV 100 to 120 with net won unchanged adds 20 times the
                            // rate.
                            correctionUsd += (
                                (stake.PoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealHyperEvWonCustom -
                                stake.ClosedPoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealHyperEvWonCustom) -
                                (stake.PoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealMoneyNetWonCustom -
                                stake.ClosedPoolContractDetails.GetResult(ReliableFilterEnum.Reliable).EvDealMoneyNetWonCustom)
                                ) * correctionRates[stake.Description.BuyinCurrency];
                        }
                    }
                }
            }

            // Writes through a fresh unit of work, reloading the contract and each stake by id
            // rather than using the passed-in entities.
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var dbContract = unitOfWork.PokerPoolContracts.Get(contract.Id);

                //Fake Audit
                var currday = UtcToEasternTime(DateTime.UtcNow);
                var setday = dbContract.Pool.PokerStarsEndDate;
                // The fine check runs only once Eastern time is at least two days past the pool's
                // PokerStars end, and only when the contract's fine is not locked.
                if (currday >= setday.AddDays(2) && !dbContract.IsAuditFineLock)
                {
                    // Only PokerStars stakes with Low audit verification lead to a fine, which
                    // also guarantees SetAuditFine has a PokerStars stake to take the max of.
                    if (dbContract.Tournaments.Any(x => x.Description.PokerRoom == PokerRoomEnum.PokerStars && x.PoolContractDetails.AuditVerStatus == VerificationEnum.Low))
                    {
                        SetAuditFine(dbContract);
                    }
                }

                foreach (var stake in contract.Tournaments)
                {
                    token.ThrowIfCancellationRequested();
                    // The loop walks the passed contract's stakes but edits the freshly loaded
                    // copies.
                    var dbStake = unitOfWork.ContractTournDescriptions.Get(stake.Id);
                    var contractResult = dbStake.PoolContractDetails;
                    // Custom dates means the stake's begin or end differs from the pool's default
                    // dates for its room; null stake dates also count as custom.
                    contractResult.HasCustomDates =
                        !(dbStake.BeginDate == GetPoolPeriodBeginDate(currentPool, dbStake.Description.PokerRoom) &&
                        dbStake.EndDate == GetPoolPeriodEndDate(currentPool, dbStake.Description.PokerRoom));
                    // A stake has a custom multiplier when any participation list exceeds its
                    // setup's free maximum.
                    var customMultiplier = dbStake.ParticipationSetups.Any(x => x.ParticipationList.CompareIsGreater(x.MultipliersSetup.MaxFreeParticipationList));
                    dbStake.PoolContractDetails.HasCustomMultiplier = customMultiplier;
                    dbStake.PoolContractDetails.OtherContracts = otherContracts;
                    dbStake.PoolContractDetails.AliasFeeUsd = aliasFeeUsd;
                    dbStake.PoolContractDetails.CustomMultiplierFeeUsd = customMultiplierFeeUsd;
                    dbStake.PoolContractDetails.PartialMemberFeeUsd = partialMemberFeeUsd;
                    dbStake.PoolContractDetails.PoolFeeUsd = poolFeeUsd;
                    dbStake.PoolContractDetails.ReloadFeeUsd = reloadFeeUsd;
                    dbStake.PoolContractDetails.PoolDiscountPercentage = poolDiscountPercentage;
                    dbStake.PoolContractDetails.AddonFeeUsd = addonFeeUsd;
                    dbStake.PoolContractDetails.AddonFeeComment = addonFeeComment;
                    dbStake.PoolContractDetails.SubscrFeeUsd = subscrFeeUsd;
                    dbStake.PoolContractDetails.SubscrFeeComment = subscrFeeComment;
                    dbStake.PoolContractDetails.OverEvFeeUsd = overEvFeeUsd;
                    dbStake.PoolContractDetails.OverEvFeeComment = overEvFeeComment;
                    dbStake.PoolContractDetails.OtherFeeUsd = otherFeeUsd;
                    dbStake.PoolContractDetails.OtherFeeComment = otherFeeComment;
                    dbStake.PoolContractDetails.CorrectionUsd = correctionUsd;
                    // Commits after each stake, so a cancellation between stakes leaves the
                    // earlier stakes, and any fine set above, already saved.
                    unitOfWork.Complete();
                }
            }
        }

        /// <summary>
        /// Maps a buy-in in the stake's own currency to a pool fee in that currency through
        /// per-room tiers; the caller converts it to USD. Rooms without a branch throw. Callers
        /// skip this when MaxStake is 0, so the default room of an empty PaymentProperties never
        /// arrives here.
        /// </summary>
        private decimal GetPoolFee(PokerRoomEnum pokerRoom, decimal buyin)
        {
            if (pokerRoom == PokerRoomEnum.GGPoker)
            {
                // GGPoker tiers: below 20 a flat 20; exactly 20 gives 30; above 20 up to 250 gives
                // the buy-in; up to 400 gives 85% (300 gives 255); up to 500 gives 70%; above that
                // 40% (600 gives 240).
                if (buyin < 20m)
                {
                    return 20m;
                }
                if (buyin == 20m)
                {
                    return buyin * 1.5m;
                }
                if (buyin <= 250m)
                {
                    return buyin * 1.0m;
                }
                if (buyin <= 400m)
                {
                    return buyin * 0.85m;
                }
                if (buyin <= 500m)
                {
                    return buyin * 0.7m;
                }

                // The last tier drops sharply: 500 gives 350, while 501 gives 200.4.
                return buyin * 0.4m;
            }
            
            // iPoker uses the same tiers as GGPoker except for a flat 25 below 20.
            if (pokerRoom == PokerRoomEnum.IPoker)
            {
                if (buyin < 20m)
                {
                    return 25m;
                }

                if (buyin == 20m)
                {
                    return buyin * 1.5m;
                }

                if (buyin <= 250m)
                {
                    return buyin * 1.0m;
                }

                if (buyin <= 400m)
                {
                    return buyin * 0.85m;
                }

                if (buyin <= 500m)
                {
                    return buyin * 0.7m;
                }

                return buyin * 0.4m;
            }

            // Winamax moves the breakpoint to 25: below 25 a flat 25, exactly 25 gives 37.5, and
            // above that the common tiers apply.
            if (pokerRoom == PokerRoomEnum.Winamax)
            {
                if (buyin < 25m)
                {
                    return 25m;
                }

                if (buyin == 25m)
                {
                    return buyin * 1.5m;
                }

                if (buyin <= 250m)
                {
                    return buyin * 1.0m;
                }

                if (buyin <= 400m)
                {
                    return buyin * 0.85m;
                }

                if (buyin <= 500m)
                {
                    return buyin * 0.7m;
                }

                return buyin * 0.4m;
            }

            // PartyPoker: below 10 a flat 10; from 10 up to 20 the fee doubles (20 gives 40); then
            // the common tiers apply.
            if (pokerRoom == PokerRoomEnum.PartyPoker)
            {
                if (buyin < 10m)
                {
                    return 10m;
                }
                if (buyin <= 20m)
                {
                    return buyin * 2.0m;
                }
                if (buyin <= 250m)
                {
                    return buyin * 1.0m;
                }
                if (buyin <= 400m)
                {
                    return buyin * 0.85m;
                }
                if (buyin <= 500m)
                {
                    return buyin * 0.7m;
                }

                return buyin * 0.4m;
            }

            // PokerStars: below 10 a flat 10; exactly 10 gives 20; above 10 up to 25 gives 150%
            // (25 gives 37.5); then the common tiers apply.
            if (pokerRoom == PokerRoomEnum.PokerStars)
            {
                if (buyin < 10m)
                {
                    return 10m;
                }
                if (buyin == 10m)
                {
                    return buyin * 2.0m;
                }
                if (buyin <= 25m)
                {
                    return buyin * 1.5m;
                }
                if (buyin <= 250m)
                {
                    return buyin * 1.0m;
                }
                if (buyin <= 400m)
                {
                    return buyin * 0.85m;
                }
                if (buyin <= 500m)
                {
                    return buyin * 0.7m;
                }

                return buyin * 0.4m;
            }

            // This exception escapes CalculateMainContractData and stops the pool run.
            throw new NotImplementedException($"Not implemented poker room: {pokerRoom}");
        }

        /// <summary>
        /// Writes pool-wide totals in USD for both result sets. Totals are computed once over all
        /// contracts and once over contracts not excluded from the pool, and the Ex fields hold the
        /// difference, which is the excluded contracts' share. It reads stake results already
        /// stored by the earlier steps.
        /// </summary>
        private void CalculateSummary(PoolPeriod pool, IEnumerable<PokerPoolContract> contracts, Dictionary<CurrencyEnum, decimal> currentRates)
        {
            var pokerPoolContracts = contracts.ToList();
            // Every stake amount is converted at the current open rate of its own buy-in currency
            // before summing.
            var buyins = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.Buyins * currentRates[y.Description.BuyinCurrency]));
            var evWinnings = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvWinnings * currentRates[y.Description.BuyinCurrency]));
            var evWinningsClosed = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency]));

            var buyinsReliable = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.Buyins * currentRates[y.Description.BuyinCurrency]));
            var evWinningsReliable = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvWinnings * currentRates[y.Description.BuyinCurrency]));
            var evWinningsClosedReliable = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency]));

            var evDealHyperEvWon = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealHyperEvWonCustom * currentRates[y.Description.BuyinCurrency]));
            var evDealHyperEvWonReliable = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom * currentRates[y.Description.BuyinCurrency]));

            // Each contract of a user carries the same CorrectionUsd, written to every stake by
            // CalculateMainContractData from the user's previous-pool data. Keeping one stake per
            // user counts each user's correction once.
            var evDealHyperEvWonCorrection = pokerPoolContracts.SelectMany(x => x.Tournaments).DistinctBy(x => x.Contract.UserId).Sum(x => x.PoolContractDetails.CorrectionUsd.GetValueOrDefault());

            // Stakes with no jackpot value give null products, which the nullable Sum skips.
            var winamaxJackpotEvWon = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => (y.PoolContractDetails.AllResults.WinamaxJackpotEvWon) * currentRates[y.Description.BuyinCurrency]));
            var winamaxJackpotNetWon = pokerPoolContracts.Sum(x => x.Tournaments.Sum(y => (y.PoolContractDetails.AllResults.WinamaxJackpotNetWon) * currentRates[y.Description.BuyinCurrency]));

            // Counts distinct users across all contracts, excluded ones included.
            pool.Result.PlayersCount = pokerPoolContracts.Select(x => x.UserId).Distinct().Count();

            var poolContractsNotExcluded = contracts.Where(x => !x.ExcludedFromPool).ToList();
            var buyinsPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.Buyins * currentRates[y.Description.BuyinCurrency]));
            var evWinningsPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvWinnings * currentRates[y.Description.BuyinCurrency]));
            var evWinningsClosedPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency]));
            var buyinsReliablePool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.Buyins * currentRates[y.Description.BuyinCurrency]));
            var evWinningsReliablePool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvWinnings * currentRates[y.Description.BuyinCurrency]));
            var evWinningsClosedReliablePool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency]));
            var evDealHyperEvWonPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealHyperEvWonCustom * currentRates[y.Description.BuyinCurrency]));
            var evDealHyperEvWonReliablePool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom * currentRates[y.Description.BuyinCurrency]));
            var evDealHyperEvWonCorrectionPool = poolContractsNotExcluded.SelectMany(x => x.Tournaments).DistinctBy(x => x.Contract.UserId).Sum(x => x.PoolContractDetails.CorrectionUsd.GetValueOrDefault());
            //
            var winamaxJackpotEvWonPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => (y.PoolContractDetails.AllResults.WinamaxJackpotEvWon) * currentRates[y.Description.BuyinCurrency]));
            var winamaxJackpotNetWonPool = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => (y.PoolContractDetails.AllResults.WinamaxJackpotNetWon) * currentRates[y.Description.BuyinCurrency]));
            //
            decimal negativeDifference = 0;
            // Under OneCFC, the negative difference sums net won of not-excluded contracts whose
            // total EV is negative but total net won is positive, then adds NetWonAddOn. A
            // contract with EV −100 and net won 300 adds 300.
            if (pool.Settings.ProfitRule == ProfitRuleEnum.OneCFC)
            {
                // Negative Difference
                negativeDifference = poolContractsNotExcluded
                    .Where(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealHyperEvWonCustom * currentRates[y.Description.BuyinCurrency]) < 0)
                    .Where(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency]) > 0)
                    .Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom * currentRates[y.Description.BuyinCurrency])) 
                    + pool.Settings.NetWonAddOn;
            }
            else if (pool.Settings.ProfitRule == ProfitRuleEnum.Winnings || pool.Settings.ProfitRule == ProfitRuleEnum.Buyins || pool.Settings.ProfitRule == ProfitRuleEnum.Jackpot)
            {
                // Under the other known rules it is just NetWonAddOn; any other rule leaves it 0.
                negativeDifference = pool.Settings.NetWonAddOn;
            }

            // All games
            pool.Result.AllResults.EvWinnings = evWinningsPool;
            pool.Result.AllResults.EvWinningsEx = evWinnings - evWinningsPool;
            // Swing is closed net won minus EV over not-excluded contracts. For example, 8000
            // minus 10000 gives −2000.
            pool.Result.AllResults.Swing = evWinningsClosedPool - evDealHyperEvWonPool;
            // The excluded contracts' swing: the swing over all contracts minus the pool swing.
            pool.Result.AllResults.SwingEx = evWinningsClosed - evDealHyperEvWon - (evWinningsClosedPool - evDealHyperEvWonPool);
            pool.Result.AllResults.Winnings = evWinningsClosedPool + buyinsPool;
            pool.Result.AllResults.Buyin = buyinsPool;
            pool.Result.AllResults.BuyinEx = buyins - buyinsPool;
            pool.Result.AllResults.EV = evDealHyperEvWonPool;
            pool.Result.AllResults.Profit = evWinningsClosedPool;
            // TotalSwing feeds the Buyins and Jackpot profit rules.
            pool.Result.AllResults.TotalSwing = pool.Result.AllResults.Swing + negativeDifference + pool.Settings.Scam;
            // A games-weighted average USD buy-in. For example, 10 games at 50 and 30 at 10 give
            // 800/40 = 20. With no games it is 0.
            pool.Result.AllResults.AvarageBuyin = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.GamesCount)) > 0 ? (poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.GamesCount * y.Description.BuyinTotalValue * currentRates[y.Description.BuyinCurrency])) / poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.AllResults.GamesCount))) : 0;
            pool.Result.AllResults.Correction = evDealHyperEvWonCorrection;
            pool.Result.AllResults.WinamaxJackpotEvWon = winamaxJackpotEvWon;
            pool.Result.AllResults.WinamaxJackpotNetWon = winamaxJackpotNetWon;
            //
            // Reliable games
            //
            pool.Result.ReliableResults.EvWinnings = evWinningsReliablePool;
            // The reliable block mirrors the all-games block field for field, with the same
            // NetWonAddOn and Scam.
            pool.Result.ReliableResults.EvWinningsEx = evWinningsReliable - evWinningsReliablePool;
            pool.Result.ReliableResults.Swing = evWinningsClosedReliablePool - evDealHyperEvWonReliablePool;
            pool.Result.ReliableResults.SwingEx = evWinningsClosedReliable - evDealHyperEvWonReliable - (evWinningsClosedReliablePool - evDealHyperEvWonReliablePool);
            pool.Result.ReliableResults.Winnings = evWinningsClosedReliablePool + buyinsReliablePool;
            pool.Result.ReliableResults.Buyin = buyinsReliablePool;
            pool.Result.ReliableResults.BuyinEx = buyinsReliable - buyinsReliablePool;
            pool.Result.ReliableResults.EV = evDealHyperEvWonReliablePool;
            pool.Result.ReliableResults.Profit = evWinningsClosedReliablePool;
            pool.Result.ReliableResults.TotalSwing = pool.Result.ReliableResults.Swing + negativeDifference + pool.Settings.Scam;
            pool.Result.ReliableResults.AvarageBuyin = poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.GamesCount)) > 0 ? (poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.GamesCount * y.Description.BuyinTotalValue * currentRates[y.Description.BuyinCurrency])) / poolContractsNotExcluded.Sum(x => x.Tournaments.Sum(y => y.PoolContractDetails.ReliableResults.GamesCount))) : 0;
            pool.Result.ReliableResults.Correction = evDealHyperEvWonCorrectionPool;
            pool.Result.ReliableResults.WinamaxJackpotEvWon = winamaxJackpotEvWonPool;
            pool.Result.ReliableResults.WinamaxJackpotNetWon = winamaxJackpotNetWonPool;
        }
        /// <summary>
        /// Sets a stake's Profit in its buy-in currency from pool totals, by first working in USD
        /// and then dividing by the stake's rate. Every rule reads the pool's ReliableResults
        /// totals, whether the detail passed in is the All or the Reliable set. Unknown rules
        /// throw.
        /// </summary>
        private void CalculateStakeDataAfterSummary(PokerPoolContract contract, ContractTournDescription stake, PoolContractResultDetails detail, PoolPeriod pool, Dictionary<CurrencyEnum, decimal> currentRates, bool jackpotForceCalculation)
        {
            if (pool.Settings.ProfitRule == ProfitRuleEnum.Winnings)
            {
                // Winnings rule: the stake's share of pool EV winnings, times pool winnings plus
                // add-on and scam, minus its own buy-ins. For example, 1000 of 10000 times
                // (9000+500) minus 400 gives 550. A pool EV of 0 gives 0.
                detail.Profit = pool.Result.ReliableResults.EvWinnings != 0
                    ? (detail.EvWinnings * currentRates[stake.Description.BuyinCurrency]
                        / pool.Result.ReliableResults.EvWinnings
                    * (pool.Result.ReliableResults.Winnings + pool.Settings.NetWonAddOn + pool.Settings.Scam))
                    - (detail.Buyins * currentRates[stake.Description.BuyinCurrency])
                    : 0;
                // Back from USD to the stake's currency; for EUR at 1.1, 550 USD becomes 500.
                detail.Profit /= currentRates[stake.Description.BuyinCurrency];
                detail.WinamaxJackpotHsPayOff = null;
                detail.WinamaxJackpotProfit = null;
            }
            else if (pool.Settings.ProfitRule == ProfitRuleEnum.Buyins)
            {
                // Buyins rule: EV plus a swing share in proportion to buy-ins. For example, EV 200
                // and buy-ins 500 of 10000 with total swing −2000 give 200 + 0.05 × −2000 = 100.
                var maxBuyin = pool.Result.ReliableResults.Buyin;
                var totalSwing = pool.Result.ReliableResults.TotalSwing;
                var evWinnings = detail.HyperEvWonCustom * currentRates[stake.Description.BuyinCurrency];
                var buyin = detail.Buyins * currentRates[stake.Description.BuyinCurrency];
                var swingP = maxBuyin != 0 ? buyin / maxBuyin : 0;
                detail.Profit = evWinnings + swingP * totalSwing;
                detail.Profit /= currentRates[stake.Description.BuyinCurrency];
                detail.WinamaxJackpotHsPayOff = null;
                detail.WinamaxJackpotProfit = null;
            }
            else if (pool.Settings.ProfitRule == ProfitRuleEnum.Jackpot)
            {
                var maxBuyin = pool.Result.ReliableResults.Buyin;
                var totalSwing = pool.Result.ReliableResults.TotalSwing;
                var evWinnings = detail.HyperEvWonCustom * currentRates[stake.Description.BuyinCurrency];
                var buyin = detail.Buyins * currentRates[stake.Description.BuyinCurrency];
                var swingP = maxBuyin != 0 ? buyin / maxBuyin : 0;

                // The Jackpot rule uses the same profit as the Buyins rule and adds the jackpot
                // figures below.
                detail.Profit = evWinnings + swingP * totalSwing;
                detail.Profit /= currentRates[stake.Description.BuyinCurrency];


                // && binds tighter than ||. Jackpot figures are computed when both jackpot values
                // are set, or when forcing is on for a Winamax SpinAndGo stake.
                if (detail.WinamaxJackpotEvWon != null && detail.WinamaxJackpotNetWon != null || jackpotForceCalculation && stake.Description.PokerRoom == PokerRoomEnum.Winamax && stake.Description.Flags.HasFlag(TournamentFlagEnum.SpinAndGo))
                {
                    // Missing values become 0 and are stored as 0, so a forced stake no longer
                    // reads as having no jackpot data.
                    detail.WinamaxJackpotEvWon = detail.WinamaxJackpotEvWon!=null? detail.WinamaxJackpotEvWon.Value : 0;
                    detail.WinamaxJackpotNetWon = detail.WinamaxJackpotNetWon != null ? detail.WinamaxJackpotNetWon.Value : 0;
                    var jackpotEvWon = (detail.WinamaxJackpotEvWon ?? 0) * currentRates[stake.Description.BuyinCurrency];
                    var jackpotNetWon = (detail.WinamaxJackpotNetWon ?? 0) * currentRates[stake.Description.BuyinCurrency];
                    var jackMax = (pool.Result.ReliableResults.WinamaxJackpotEvWon ?? 0);
                    var jackTot = (pool.Result.ReliableResults.WinamaxJackpotNetWon ?? 0);

                    // Payoff is own jackpot EV plus the swing share of the pool's jackpot
                    // net-won-minus-EV gap, minus own jackpot net won. For example, 30 + 0.1 ×
                    // (500 − 400) − 0 gives 40, and the profit is also 40.
                    detail.WinamaxJackpotHsPayOff = (jackpotEvWon + (swingP * (jackTot - jackMax)) - jackpotNetWon);
                    detail.WinamaxJackpotProfit = (jackpotEvWon + (swingP * (jackTot - jackMax)));

                    detail.WinamaxJackpotHsPayOff = detail.WinamaxJackpotHsPayOff / currentRates[stake.Description.BuyinCurrency];
                    detail.WinamaxJackpotProfit = detail.WinamaxJackpotProfit / currentRates[stake.Description.BuyinCurrency];
                }
                else 
                {
                    detail.WinamaxJackpotHsPayOff = null;
                    detail.WinamaxJackpotProfit = null;
                }
            }
            else
            {
                throw new NotImplementedException("Not implemented profit rule");
            }
        }

        /// <summary>
        /// Spreads the pool swing plus add-on and scam over stakes by USD buy-in share, using the
        /// pool totals of the same filter as the detail. For example, 500 of 10000 with swing
        /// −2000, add-on 500 and scam 0 gives −75.
        /// </summary>
        private void CalculateSwingShare(PoolPeriod pool, ContractTournDescription stake, PoolContractResultDetails detail, Dictionary<CurrencyEnum, decimal> rates, ReliableFilterEnum reliableFilter)
        {
            var scam = pool.Settings.Scam;
            var networthadd = pool.Settings.NetWonAddOn;
            var totalSwing = pool.Result.GetResult(reliableFilter).Swing;
            var maxBuyin = pool.Result.GetResult(reliableFilter).Buyin;
            var buyin = detail.Buyins * rates[stake.Description.BuyinCurrency];
            detail.PoolSwingShareP = maxBuyin != 0 ? buyin / maxBuyin : 0;
            detail.PoolSwingShareUsd = detail.PoolSwingShareP * (totalSwing + networthadd + scam);
        }

        /// <summary>
        /// Sets a stake's staking fee label and USD amount. Non-staking contracts get nulls.
        /// FixedRev charges the school's share. Other plans pick a tier from the contract-wide
        /// condition value measured in multiples of the contract's max USD stake.
        /// </summary>
        private void CalculateStaking(decimal condition, decimal stakingProfit, PokerPoolContract contract, ContractTournDescription stake, PoolContractResultDetails detail, decimal maxStake, Dictionary<CurrencyEnum, decimal> currentRates)
        {
            if (!contract.Staking)
            {
                detail.StakingFeeMultiplier = null;
                detail.StakingFeeUsd = null;
            }
            else
            {
                var multiplier = 0m;
                var swingShare = contract.StakingInvolvement;

                // FixedRev labels the share as a whole percent, so 0.25 becomes 25 %, and uses it
                // directly as the multiplier.
                if (contract.StakingPlan == StakingPlanEnum.FixedRev)
                {
                    detail.StakingFeeMultiplier = (contract.SchoolStakingShare * 100).ToString("F0") + " %";
                    multiplier = contract.SchoolStakingShare;
                }
                else
                {
                    // With max stake 50 the tier limits are 2000, 3000, 4500, 7500 and 10000. For
                    // example, a condition of 3500 falls in the 12 % tier.
                    if (condition < 40m * maxStake)
                    {
                        detail.StakingFeeMultiplier = "6 BI";
                        // Below 40 buy-ins a flat fee of six max stakes scaled by staking
                        // involvement is charged and the multiplier stays 0; this value is not
                        // clamped at zero.
                        detail.StakingFeeUsd = 6 * maxStake * contract.StakingInvolvement;
                    }
                    else if (condition < 60m * maxStake)
                    {
                        detail.StakingFeeMultiplier = "14 %";
                        multiplier = 0.14m;
                    }
                    else if (condition < 90m * maxStake)
                    {
                        detail.StakingFeeMultiplier = "12 %";
                        multiplier = 0.12m;
                    }
                    else if (condition < 150m * maxStake)
                    {
                        detail.StakingFeeMultiplier = "9 %";
                        multiplier = 0.09m;
                    }
                    else if (condition < 200m * maxStake)
                    {
                        detail.StakingFeeMultiplier = "7.5 %";
                        multiplier = 0.075m;
                    }
                    else
                    {
                        detail.StakingFeeMultiplier = "6 %";
                        multiplier = 0.06m;
                    }
                }
                // The BI label marks the flat-fee tier whose amount is already set. Every other
                // tier charges multiplier × staking profit × involvement, for example 0.12 × 3000
                // × 0.5 = 180.
                if (!detail.StakingFeeMultiplier.Contains("BI"))
                {
                    var stakingFeeUsd = multiplier * stakingProfit * swingShare;
                    // Negative staking profit gives a fee of 0, not a credit.
                    detail.StakingFeeUsd = stakingFeeUsd < 0 ? 0 : stakingFeeUsd;
                }
            }
        }

        /// <summary>
        /// Grades a stake's audit and hand-history verification and counts its days without audit
        /// coverage over the resolved date range. auditCoverage is the pool's day allowance added
        /// to the period end. Any tournament without audit history forces Low at the end.
        /// </summary>
        private void SetVerificationStatus(ContractTournDescription stake, List<Tournament> tourns, List<AuditDateRange> coverage, DateRange dateRange, int auditCoverage)
        {
            int notCoverageDayCount = 0;
            var auditStatus = VerificationEnum.Low;
            var hhStatus = VerificationEnum.Low;
            //
            // 1. Check audit coverage dates
            //
            if (coverage.Count == 0)
            {
                // No coverage at all leaves the status Low, and every day in the period counts,
                // inclusive. Day 1 to day 30 gives 30.
                notCoverageDayCount = (dateRange.EndDate.Date - dateRange.BeginDate.Date).Days + 1;
            }
            else
            {
                // High needs one range that starts by the period begin and ends by or after the
                // period end, and every tournament with some audit history. An empty tournament
                // list qualifies.
                if (coverage.Any(x => dateRange.BeginDate >= x.BeginDate && x.EndDate.AddDays(0) >= dateRange.EndDate)
                    && (tourns.Count == 0 || tourns.All(x => x.AuditHistoryVerification > ImportDataSource.None)))
                {
                    auditStatus = VerificationEnum.High;
                }
                else if (coverage.Any(x => dateRange.BeginDate >= x.BeginDate && x.EndDate >= dateRange.EndDate.AddDays(auditCoverage)))
                {
                    // Normal needs a range that starts by the period begin and reaches the period
                    // end shifted by the allowance days.
                    auditStatus = VerificationEnum.Normal;
                    var auditDateRange = coverage.FirstOrDefault(x => dateRange.BeginDate >= x.BeginDate && x.EndDate >= dateRange.EndDate.AddDays(auditCoverage));

                    // Counts from the chosen range's end day to the period end, inclusive, floored
                    // at 0. Period end day 30 and range end day 28 give 3; a range ending on day
                    // 31 gives 0.
                    notCoverageDayCount = (dateRange.EndDate.Date - auditDateRange.EndDate.Date).Days + 1;
                    notCoverageDayCount = notCoverageDayCount >= 0 ? notCoverageDayCount : 0;
                }
                else
                {
                    int covCount = 0;
                    int totalDays = (dateRange.EndDate.Date - dateRange.BeginDate.Date).Days + 1;
                    // Only ranges that overlap the period are used, sorted by start, to add up
                    // covered days.
                    var dateRanges = coverage.Where(x => (x.EndDate > dateRange.BeginDate && x.BeginDate < dateRange.EndDate)).OrderBy(x => x.BeginDate);
                    // The first range is the earliest overlapping one that starts on or before the
                    // period begin. It covers from the period begin day to its own end day.
                    var firstRange = dateRanges.FirstOrDefault(x => x.BeginDate <= dateRange.BeginDate);
                    if (firstRange != null)
                    {
                        covCount = (firstRange.EndDate.Date - dateRange.BeginDate.Date).Days;
                    }

                    // The last range is the first other overlapping range that reaches the period
                    // end. It covers from its begin day to the period end day.
                    var lastRange = dateRanges.FirstOrDefault(x => x.EndDate >= dateRange.EndDate && x.Id != firstRange?.Id);
                    if (lastRange != null)
                    {
                        covCount += (dateRange.EndDate.Date - lastRange.BeginDate.Date).Days;
                    }

                    // Every other overlapping range adds its full length in days.
                    dateRanges.Where(x => x.Id != firstRange?.Id && x.Id != lastRange?.Id).ForEach(x =>
                    {
                        covCount += (x.EndDate.Date - x.BeginDate.Date).Days;
                    });

                    // For example, a 30-day period with 9 days from the first range, 5 from a
                    // middle one and 5 from the last range leaves 11 uncovered days; overcounting
                    // floors at 0.
                    notCoverageDayCount = covCount < totalDays ? totalDays - covCount : 0;
                }
            }

            // This overrides High or Normal from the date checks.
            if (tourns.Any(x => x.AuditHistoryVerification == ImportDataSource.None))
            {
                auditStatus = VerificationEnum.Low;
            }
            if (tourns.Count == 0)
            {
                hhStatus = auditStatus;
            }
            else
            {
                // The hand-history status is the lowest underlying value among the tournaments' HH
                // statuses and the audit status, so it never ranks above the audit status.
                var hhStatus2 = tourns.Min(x => x.Summary.HHCalcVerification);
                hhStatus = (VerificationEnum)Math.Min((int)auditStatus, (int)hhStatus2);
            }
            stake.PoolContractDetails.HHVerStatus = hhStatus;
            stake.PoolContractDetails.AuditVerStatus = auditStatus;
            stake.PoolContractDetails.NotCoverageDayCount = notCoverageDayCount;
        }

        /// <summary>
        /// Sets the contract's audit fine to one max PokerStars stake in USD per day late, capped
        /// at 10 days. It does nothing when the audit error folder already holds a file for every
        /// screen name concerned.
        /// </summary>
        private void SetAuditFine(PokerPoolContract contract)
        {
            if (IsAuditErrorFolderContainsFile(contract))
            {
                return;
            }

            // Uses the pool's open EUR rate, not the closed one, for the max-stake conversion.
            Dictionary<CurrencyEnum, decimal> rates = new Dictionary<CurrencyEnum, decimal>();
            rates.Add(CurrencyEnum.USD, 1.0m);
            rates.Add(CurrencyEnum.EUR, (decimal)contract.Pool.Settings.ExchangeRateEURUSD);

            // The caller only gets here when a PokerStars stake with Low audit status exists, so
            // Max has at least one element.
            var maxStake = contract.Tournaments
                .Where(x => x.Description.PokerRoom == PokerRoomEnum.PokerStars)
                .Select(x => x.Description.BuyinTotalValue * rates[x.Description.BuyinCurrency])
                .Max();

            DateTime today = UtcToEasternTime(DateTime.UtcNow);
            // Days are counted from three days after the end date at midnight, and TimeSpan.Days
            // truncates. For example, 8.5 days after the end date gives 5.
            var fineDayCount = (today - contract.Pool.PokerStarsEndDate.Date.AddDays(3)).Days;
            if (fineDayCount > 10)
            {
                fineDayCount = 10;
            }

            // For example, a max stake of 50 USD and 5 days give a fine of 250; with the cap the
            // most it can be is 10 max stakes.
            contract.AuditFineUsd = maxStake * 1 * fineDayCount;
        }

        /// <summary>
        /// Resolves a stake's effective period. Each bound is taken independently, preferring the
        /// stake's own date, then the contract's, then the pool's date for the stake's room.
        /// </summary>
        public DateRange GetCalculationDateRange(PoolPeriod pool, ContractTournDescription ctd)
        {
            DateRange dateRange = new DateRange();

            if (ctd.BeginDate.HasValue)
            {
                dateRange.BeginDate = ctd.BeginDate.Value;
            }
            else if (ctd.Contract.BeginDate.HasValue)
            {
                dateRange.BeginDate = ctd.Contract.BeginDate.Value;
            }
            else
            {
                dateRange.BeginDate = GetPoolPeriodBeginDate(pool, ctd.Description.PokerRoom);
            }

            if (ctd.EndDate.HasValue)
            {
                dateRange.EndDate = ctd.EndDate.Value;
            }
            else if (ctd.Contract.EndDate.HasValue)
            {
                dateRange.EndDate = ctd.Contract.EndDate.Value;
            }
            else
            {
                dateRange.EndDate = GetPoolPeriodEndDate(pool, ctd.Description.PokerRoom);
            }

            return dateRange;
        }

        /// <summary>
        /// PokerStars, GGPoker and iPoker share the pool's PokerStars dates; PartyPoker and Winamax
        /// have their own. Other rooms throw.
        /// </summary>
        private DateTime GetPoolPeriodBeginDate(PoolPeriod pool, PokerRoomEnum pokerRoom)
        {
            if (pokerRoom == PokerRoomEnum.PokerStars 
                || pokerRoom == PokerRoomEnum.GGPoker 
                || pokerRoom == PokerRoomEnum.IPoker)
            {
                return pool.PokerStarsBeginDate;
            }
            else if (pokerRoom == PokerRoomEnum.PartyPoker)
            {
                return pool.PartyPokerBeginDate;
            }
            else if (pokerRoom == PokerRoomEnum.Winamax)
            {
                return pool.WinamaxBeginDate;
            }
            else
            {
                throw new Exception("Not implemented poker room.");
            }
        }

        /// <summary>
        /// Uses the same room grouping as GetPoolPeriodBeginDate, so begin and end always come from
        /// the same pair of pool dates.
        /// </summary>
        private DateTime GetPoolPeriodEndDate(PoolPeriod pool, PokerRoomEnum pokerRoom)
        {
            if (pokerRoom == PokerRoomEnum.PokerStars 
                || pokerRoom == PokerRoomEnum.GGPoker 
                || pokerRoom == PokerRoomEnum.IPoker)
            {
                return pool.PokerStarsEndDate;
            }
            else if (pokerRoom == PokerRoomEnum.PartyPoker)
            {
                return pool.PartyPokerEndDate;
            }
            else if (pokerRoom == PokerRoomEnum.Winamax)
            {
                return pool.WinamaxEndDate;
            }
            else
            {
                throw new Exception("Not implemented poker room.");
            }
        }

        /// <summary>
        /// Builds a comma-joined list of the user's other contract kinds that overlap this
        /// contract's stake dates, plus Staking when this contract is staking. Each name appears at
        /// most once, in the order first seen, for example Student,Staking.
        /// </summary>
        private string GetContractsInPool(PokerPoolContract contract)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext(excludeFastTournTypeFromLoad: false, excludeVGGTournTypeFromLoad: false)))
            {
                var contractNames = new List<string>();
                // The lookup window runs from the earliest to the latest stake begin date of this
                // contract.
                var minTournDate = contract.Tournaments.Min(x => x.BeginDate);
                var maxTournDate = contract.Tournaments.Max(x => x.BeginDate);

                unitOfWork.Contracts
                    .GetUserContracts(contract.UserId, minTournDate, maxTournDate)
                    .ToList()
                    .ForEach(x =>
                    {
                        // A contract that is neither a student nor an insurance contract adds
                        // nothing.
                        if (x is PokerStudentContract && !contractNames.Contains("Student"))
                        {
                            contractNames.Add("Student");
                        }
                        else if (x is PokerInsuranceContract && !contractNames.Contains("Insurance"))
                        {
                            contractNames.Add("Insurance");
                        }
                    });

                if (contract.Staking)
                {
                    if (!contractNames.Contains("Staking"))
                    {
                        contractNames.Add("Staking");
                    }
                }

                return string.Join(",", contractNames);
            }
        }

        /// <summary>
        /// Tests whether a multiplier setup's tournament window overlaps the stake's dates. Missing
        /// stake or setup bounds become DateTime.MinValue or a far-future bound, so they never
        /// limit the overlap.
        /// </summary>
        private bool IsWithinContractDates(ContractTournDescription desc, TournamentMultipliersSetup setup)
        {
            var contractBeginDate = desc.BeginDate ?? DateTime.MinValue;
            var contractEndDate = desc.EndDate ?? DateTime.MinValue.AddYears(2050);

            var firstTournDateTime = setup.FirstTournDateTime ?? DateTime.MinValue;
            var lastTournDateTime = setup.LastTournDateTime ?? DateTime.MinValue.AddYears(2050);
            // An empty or inverted window is widened to one millisecond after its start, so
            // DateRangeHelper.DateRangeOverlap always receives a non-empty range.
            if (firstTournDateTime >= lastTournDateTime)
            {
                lastTournDateTime = firstTournDateTime.AddMilliseconds(1);
            }

            return DateRangeHelper.DateRangeOverlap(contractBeginDate, contractEndDate, firstTournDateTime, lastTournDateTime);
        }

        /// <summary>
        /// Summarises one contract for fee calculation. It picks the highest-value stake and the
        /// highest custom-multiplier stake among descriptions played more than the pool's fee
        /// threshold, and copies the contract's fee settings. Max stakes keep their own currency;
        /// CalculateMainContractData converts them.
        /// </summary>
        private PaymentProperties GetContractProperties(PokerPoolContract contract, Dictionary<CurrencyEnum, decimal> rates, int poolFeeTournsCount)
        {
            ContractTournDescription maxStake = null;
            ContractTournDescription maxCustomMultStake = null;
            // Stakes are grouped by description, and a group counts only when its total games
            // exceed the threshold. With a threshold of 10, two stakes of 6 and 5 games on one
            // description give 11 and both are kept.
            var stakes = contract.Tournaments.GroupBy(x => x.DescriptionId).Where(x => x.Sum(y => y.PoolContractDetails.AllResults.GamesCount) > poolFeeTournsCount).SelectMany(x => x.ToList()).ToList();
            // Custom-multiplier stakes come only from the kept stakes, and need a participation
            // list above the free maximum inside the stake's dates.
            var customMultStakes = stakes.Where(x => x.ParticipationSetups.Any(s =>
            {
                bool customMult = s.ParticipationList.CompareIsGreater(s.MultipliersSetup.MaxFreeParticipationList);
                bool defDatesCheck = IsWithinContractDates(x, s.MultipliersSetup);

                return customMult && defDatesCheck;
            })).ToList();
            if (stakes.Count > 0)
            {
                // Buy-ins are compared in USD using only the EUR rate, so a value of 100 EUR at
                // 1.1 beats 105 USD. The room ordering only matters when buy-ins tie.
                maxStake = stakes.OrderByDescending(x => x.Description.PokerRoom).MaxBy(x => x.Description.BuyinTotalValue * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? rates[CurrencyEnum.EUR] : 1.0m));
            }
            if (customMultStakes.Count > 0)
            {
                maxCustomMultStake = customMultStakes.OrderByDescending(x => x.Description.PokerRoom).MaxBy(x => x.Description.BuyinTotalValue * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? rates[CurrencyEnum.EUR] : 1.0m));
            }

            // With no kept stakes, MaxStake is 0 and room and currency take their defaults, which
            // makes the standard fee branches skip. HasPartialMember and Stakes look at all
            // stakes, not only the kept ones.
            var result = new PaymentProperties()
            {
                Stakes = contract.Tournaments.ToList(),
                MaxStake = maxStake != null ? maxStake.Description.BuyinTotalValue : 0m,
                MaxStakeRoom = maxStake != null ? maxStake.Description.PokerRoom : default(PokerRoomEnum),
                MaxStakeCurrency = maxStake != null ? maxStake.Description.BuyinCurrency : default(CurrencyEnum),
                HasPartialMember = contract.Tournaments.Any(x => x.Involvement != 1),
                Pool = contract.Pool,
                PoolFeeStrategy = contract.PoolFeeStrategy,
                PoolFeeStrategyFixed = contract.PoolFeeStrategyFixed,
                PoolFeeStrategyStandard = contract.PoolFeeStrategyStandard,
                HasAddon = contract.AdditionalFeeEnabled,
                AddonFee = contract.AdditionalFee,
                AddonFeeComment = contract.AdditionalFeeComment,
                HasSubscription = contract.SubscriptionFeeEnabled,
                SubscrFee = contract.SubscriptionFee,
                SubscrFeeComment = contract.SubscriptionFeeComment,
                OverEvFee = contract.OverEvFee,
                OverEvFeeComment = contract.OverEvFeeComment,
                OtherFee = contract.OtherFee,
                OtherFeeComment = contract.OtherFeeComment,
                HasAlias = contract.Alias,
                AliasFeeStrategy = contract.AliasFeeStrategy,
                AliasFeeStrategyFixed = contract.AliasFeeStrategyFixed,
                AliasFeeStrategyStandard = contract.AliasFeeStrategyStandard,
                HasReload = contract.Reload,
                ReloadFeeStrategy = contract.ReloadFeeStrategy,
                ReloadFeeStrategyFixed = contract.ReloadFeeStrategyFixed,
                ReloadFeeStrategyStandard = contract.ReloadFeeStrategyStandard,
                CustomMultFeeStrategy = contract.CustomMultFeeStrategy,
                CustomMultFeeStrategyFixed = contract.CustomMultFeeStrategyFixed,
                CustomMultFeeStrategyStandard = contract.CustomMultFeeStrategyStandard,
                MaxCustomMultStake = maxCustomMultStake != null ? maxCustomMultStake.Description.BuyinTotalValue : 0m,
                MaxCustomMultStakeRoom = maxCustomMultStake != null ? maxCustomMultStake.Description.PokerRoom : default(PokerRoomEnum),
                MaxCustomMultStakeCurrency = maxCustomMultStake != null ? maxCustomMultStake.Description.BuyinCurrency : default(CurrencyEnum),
            };
            return result;
        }

        /// <summary>
        /// Builds one PaymentProperties per contract of one user in a pool, with the pool's
        /// fee-game threshold and the given rates.
        /// </summary>
        private List<PaymentProperties> GetUserContractProperties(int poolId, int userId, Dictionary<CurrencyEnum, decimal> rates, UnitOfWork unitOfWork)
        {
            var paymentProperties = new List<PaymentProperties>();

            // The trailing true is passed straight to the repository.
            var contracts = unitOfWork.PokerPoolContracts.GetContracts(poolId, userId, true);
            var poolFeeTournsCount = unitOfWork.PoolPeriods.Get(poolId).Settings.PoolFeeTournamentsCount;
            foreach (var contract in contracts)
            {
                paymentProperties.Add(GetContractProperties(contract, rates, poolFeeTournsCount));

                contract.Tournaments.ForEach(x =>
                {
                    var strTmp = x.Description.ToString();
                });
            }
            
            return paymentProperties;
        }

        /// <summary>
        /// Builds PaymentProperties for every contract in a pool, grouped by user id in the order
        /// the repository returns them; users with several contracts get several entries.
        /// </summary>
        private Dictionary<int, List<PaymentProperties>> GetUsersContractProperties(int poolId, Dictionary<CurrencyEnum, decimal> rates, UnitOfWork unitOfWork)
        {
            var paymentProperties = new Dictionary<int, List<PaymentProperties>>();

            var contracts = unitOfWork.PokerPoolContracts.GetPoolContracts(poolId, true, false).ToList();
            var poolFeeTournsCount = unitOfWork.PoolPeriods.Get(poolId).Settings.PoolFeeTournamentsCount;
            foreach (var contract in contracts)
            {
                // The list for a user is created the first time one of their contracts appears.
                if (!paymentProperties.Keys.Contains(contract.UserId))
                {
                    paymentProperties.Add(contract.UserId, new List<PaymentProperties>());
                }

                paymentProperties[contract.UserId].Add(GetContractProperties(contract, rates, poolFeeTournsCount));

                contract.Tournaments.ForEach(x =>
                {
                    var strTmp = x.Description.ToString();
                });
            }

            return paymentProperties;
        }

        /// <summary>
        /// Returns true when, for each screen name with a Low-audit PokerStars stake, some
        /// collected file path contains that name followed by an underscore. With no such stakes it
        /// returns true, and SetAuditFine then sets no fine.
        /// </summary>
        private bool IsAuditErrorFolderContainsFile(PokerPoolContract contract)
        {
            var pool = contract.Pool;

            var tournaments = contract.Tournaments.Where(x => x.Description.PokerRoom == PokerRoomEnum.PokerStars && x.PoolContractDetails.AuditVerStatus == VerificationEnum.Low);
            // The underscore keeps one screen name from matching a longer name that starts with
            // it.
            var withoutScreenNameNames = tournaments.Select(x => x.ScreenName.Name + "_").Distinct();

            // Error files are looked for under a fixed local folder, in one subfolder per year and
            // month.
            var folder = @"C:\_data\_store\_aldarex\_audit\_error\";

            // The first subfolder is named after the year and month of the pool's PokerStars end
            // date.
            var monthPath = pool.PokerStarsEndDate.ToString("yyyy - MM");
            var files = new List<string>();
            if (Directory.Exists(Path.Combine(folder, monthPath)))
            {
                Directory.GetFiles(Path.Combine(folder, monthPath)).ForEach(x =>
                {
                    // In that folder, only files whose last write, in Eastern time, is on or after
                    // the pool's end day are counted.
                    if (UtcToEasternTime(File.GetLastWriteTimeUtc(x)) >= pool.PokerStarsEndDate.Date)
                    {
                        files.Add(x);
                    }
                });
            }

            // The current month's folder is also searched when it differs, and every file in it
            // counts regardless of write time.
            var monthPath2 = DateTime.Now.ToString("yyyy - MM");
            if (monthPath != monthPath2 && Directory.Exists(Path.Combine(folder, monthPath2)))
            {
                files.AddRange(Directory.GetFiles(Path.Combine(folder, monthPath2)));
            }

            // The check is true only if every name is found; any missing name makes the result
            // false.
            var allContained = true;
            foreach (var withoutScreenNameName in withoutScreenNameNames)
            {
                allContained = allContained && files.Any(x => x.Contains(withoutScreenNameName));
            }
            return allContained;
        }

        /// <summary>
        /// Loads a pool in a short-lived unit of work and returns the entity after the unit is
        /// disposed.
        /// </summary>
        private PoolPeriod GetPoolPeriod(int id)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                return unitOfWork.PoolPeriods.Get(id);
            }
        }

        /// <summary>
        /// A tournament has fake coverage when it has a registration time inside some audit range,
        /// inclusive at both ends, but no audit history. Tournaments without a registration time
        /// never count.
        /// </summary>
        private bool IsFakeCoverage(Tournament t, IEnumerable<AuditDateRange> coverage)
        {
            return t.DateTimeRegister.HasValue &&
                   t.AuditHistoryVerification == ImportDataSource.None &&
                   coverage.Any(c => t.DateTimeRegister.Value >= c.BeginDate && t.DateTimeRegister.Value <= c.EndDate);
        }


        // ##### Progress properties ################################################################
        //

        public static int ProgressCurrent = 0;
        /// <summary>
        /// The totals are reset by CalculatePool, CalculateContract and GetCtdAllTourns2. Both
        /// counters are static and shared by every instance and thread, so two runs at the same
        /// time report into the same pair.
        /// </summary>
        public static int ProgressTotal = 0;
    }
}
