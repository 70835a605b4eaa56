/*
 * Drives the pool report and housekeeping helpers end to end against a fresh database. Each test
 * builds pools, heroes and stakes through the Crm builders, adds played tournaments where it needs
 * them, and commits. It then runs a helper and opens a new unit of work to read back what the
 * helper stored. Played gives every tournament the same fixed summary: Buyins 10, algorithm mode 3
 * and NetWon 10. The expected totals are therefore plain sums of the chip EV and pool EV passed
 * in. The pool calculations need contracts loaded by pool id and the tournaments grouped per stake
 * by GetCtdAllTourns, so both are fetched before CalculatePool or CalculateContract runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DataCache;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using Newtonsoft.Json;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>
    /// Putting the class in the Db collection keeps its tests, which reset the database through
    /// Crm.Fresh, from running in parallel with the other database tests.
    /// </summary>
    [Collection("Db")]
    public class PoolTests
    {
        /// <summary>A complete, reliable won x2 Spin whose summaries carry the figures the import would have set.</summary>
        private static Tournament Played(ScreenName screenName, long number, decimal chipEv, decimal poolEv, DateTime? register = null)
        {
            var t = Crm.Spin(screenName, number, 20m, 1000m, chipEv, register);
            t.IsComplete = true;
            // The sums below rest on Buyins of 10 per tournament: two tournaments give 20, and
            // three give the pool's 30.
            t.Summary.Buyins = 10m;
            // The mode of 3 is what AlgoGamesCount.Algo03 tallies in the first test.
            t.Summary.AlgorithmMode = 3;
            t.Summary.HyperEvWon = poolEv;
            // Both result sets get the same figures. Whichever one a helper reads, one tournament
            // adds EvChips = chipEv, pool and hyper EV = poolEv, and a NetWon of 10.
            foreach (var calc in new[] { t.Summary.AllCalcSummary, t.Summary.ReliableCalcSummary })
            {
                calc.EvChips = chipEv;
                calc.PoolEV = poolEv;
                calc.HyperEV = poolEv;
                calc.PoolNW = 0m;
                calc.NetWon = 10m;
            }
            return t;
        }

        /// <summary>
        /// Calculates a whole pool, then a single contract of it. It checks the stakes' totals, the
        /// currency correction carried over from the earlier pool, and the pool's buy-in total.
        /// </summary>
        [Fact]
        public void PoolReportStoresStakeContractAndPoolResultsForTwoContracts()
        {
            int poolId, aliceStake, bobStake, bobContract;
            using (var uow = Crm.Fresh())
            {
                var description = Crm.SpinDescription();
                var previous = Crm.Pool(uow, "February");
                // The earlier pool spans the month before Crm.Day and ends one second before it,
                // so its stakes stay out of the current pool.
                previous.PokerStarsBeginDate = Crm.Day.AddMonths(-1);
                previous.PokerStarsEndDate = Crm.Day.AddSeconds(-1);
                uow.Complete();
                var pool = Crm.Pool(uow);
                var alice = Crm.Hero(uow, "alice");
                var bob = Crm.Hero(uow, "bob");
                // Alice's February EUR stake gained 10 after February closed at 1.2 USD a euro.
                previous.Settings.ExchangeRateEURUSDClosed = 1.2;
                // The expected CorrectionUsd of 12 is this gain converted at the closed rate: 10 ×
                // 1.2 = 12.
                Crm.Stake(uow, previous, alice, Crm.SpinDescription(currency: CurrencyEnum.EUR)).PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom = 10m;
                var a = Crm.Stake(uow, pool, alice, description);
                var b = Crm.Stake(uow, pool, bob, description);
                // Alice's two tournaments sum to 250 − 100 = 150 chip EV and 4 − 2 = 2 pool EV.
                // Bob's one tournament gives 50 and 1.
                uow.Tournaments.AddRange(new[] { Played(alice, 100, 250m, 4m), Played(alice, 101, -100m, -2m), Played(bob, 102, 50m, 1m) });
                uow.Complete();
                (poolId, aliceStake, bobStake, bobContract) = (pool.Id, a.Id, b.Id, b.ContractId);
            }

            var helper = new PoolReportHelper();
            List<PokerPoolContract> contracts;
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                contracts = uow.PokerPoolContracts.GetPoolContracts(poolId, true, true).ToList();
            // Groups the stored tournaments by stake id. The expected counts of 2 and 1 match the
            // three tournaments added above.
            var tournaments = helper.GetCtdAllTourns(contracts);
            Assert.Equal((2, 1), (tournaments[aliceStake].Count(), tournaments[bobStake].Count()));

            // The checks below read the results through a new unit of work, so this call has to
            // store them and not only compute them.
            helper.CalculatePool(poolId, tournaments, helper.GetAuditCoverage(), false, CancellationToken.None);

            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var alice = uow.ContractTournDescriptions.Get(aliceStake).PoolContractDetails;
                // An EvWinnings of 22 equals the buy-ins of 20 plus the pool EV of 2. Bob's later
                // 23 fits the same sum: 20 + 1 + 2.
                Assert.Equal((2, 150m, 2m, 20m, 22m), (alice.AllResults.GamesCount, alice.AllResults.ChipEvWon, alice.AllResults.HyperEvWonCustom, alice.AllResults.Buyins, alice.AllResults.EvWinnings));
                Assert.Equal(2, alice.AlgoGamesCount.Algo03);
                Assert.Equal(12m, alice.CorrectionUsd);
                var pool = uow.PoolPeriods.Get(poolId);
                Assert.NotNull(pool.Result.LastCalculatedDate);
                // The pool's Buyin of 30 covers all three tournaments across both stakes.
                Assert.Equal(30m, pool.Result.AllResults.Buyin);
            }

            // Bob plays on; his contract alone is recalculated.
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                uow.Tournaments.Add(Played(uow.ScreenNames.FindScreenName("bob", PokerRoomEnum.PokerStars), 103, 30m, 2m));
                uow.Complete();
            }
            // The contracts list loaded before tournament 103 is reused, but GetCtdAllTourns runs
            // again, so Bob's group now holds 102 and 103. That gives 2 games, 50 + 30 = 80 chip
            // EV, and 20 + 1 + 2 = 23 EV winnings.
            helper.CalculateContract(bobContract, helper.GetCtdAllTourns(contracts), helper.GetAuditCoverage(), false, CancellationToken.None);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var bob = uow.ContractTournDescriptions.Get(bobStake).PoolContractDetails.AllResults;
                Assert.Equal((2, 80m, 23m), (bob.GamesCount, bob.ChipEvWon, bob.EvWinnings));
                // Alice's stored count is still 2, so the single-contract run left the other stake
                // as it was.
                Assert.Equal(2, uow.ContractTournDescriptions.Get(aliceStake).PoolContractDetails.AllResults.GamesCount);
            }
        }

        /// <summary>
        /// A contract in the only pool, with no earlier pool to carry a correction from, still gets
        /// its results: one game and 50 chip EV.
        /// </summary>
        [Fact]
        public void FirstPoolsContractIsCalculatedWithoutAPreviousPool()
        {
            int poolId, stakeId, contractId;
            using (var uow = Crm.Fresh())
            {
                var pool = Crm.Pool(uow);
                var bob = Crm.Hero(uow, "bob");
                var stake = Crm.Stake(uow, pool, bob, Crm.SpinDescription());
                uow.Tournaments.Add(Played(bob, 100, 50m, 1m));
                uow.Complete();
                (poolId, stakeId, contractId) = (pool.Id, stake.Id, stake.ContractId);
            }

            var helper = new PoolReportHelper();
            List<PokerPoolContract> contracts;
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                contracts = uow.PokerPoolContracts.GetPoolContracts(poolId, true, true).ToList();
            helper.CalculateContract(contractId, helper.GetCtdAllTourns(contracts), helper.GetAuditCoverage(), false, CancellationToken.None);

            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var bob = uow.ContractTournDescriptions.Get(stakeId).PoolContractDetails.AllResults;
                Assert.Equal((1, 50m), (bob.GamesCount, bob.ChipEvWon));
            }
        }

        /// <summary>
        /// Switches the stake's contract to a fixed fee of the given amount and currency. It
        /// returns the same stake so the call wraps Crm.Stake. The cast throws if the contract is
        /// not a PokerPoolContract.
        /// </summary>
        private static ContractTournDescription FixedFee(ContractTournDescription stake, decimal amount, CurrencyEnum currency)
        {
            var contract = (PokerPoolContract)stake.Contract;
            contract.PoolFeeStrategy = PaymentStrategy.Fixed;
            contract.PoolFeeStrategyFixed.FeeAmount = amount;
            contract.PoolFeeStrategyFixed.FeeCurrency = currency;
            return stake;
        }

        /// <summary>
        /// Alice pays postpaid in EUR; Bob and Carol pay prepaid in USD. Only Bob also holds a
        /// stake in the later pool.
        /// </summary>
        [Fact]
        public void PostpaidFeeComesFromThisPoolsContractAndPrepaidFromTheNextOnes()
        {
            int poolId, aliceStake, bobStake, carolStake;
            using (var uow = Crm.Fresh())
            {
                var description = Crm.SpinDescription();
                Crm.Pool(uow, "February");
                uow.Complete();
                var march = Crm.Pool(uow);
                uow.Complete();
                var april = Crm.Pool(uow, "April");
                var (alice, bob, carol) = (Crm.Hero(uow, "alice"), Crm.Hero(uow, "bob"), Crm.Hero(uow, "carol"));
                var a = FixedFee(Crm.Stake(uow, march, alice, description), 50m, CurrencyEnum.EUR);
                var b = FixedFee(Crm.Stake(uow, march, bob, description, feeMode: PoolFeeMode.Prepaid), 50m, CurrencyEnum.USD);
                // Bob's stake in the later pool carries a fee of 70. The test expects this later
                // fee on his current stake.
                FixedFee(Crm.Stake(uow, april, bob, description, feeMode: PoolFeeMode.Prepaid), 70m, CurrencyEnum.USD);
                var c = FixedFee(Crm.Stake(uow, march, carol, description, feeMode: PoolFeeMode.Prepaid), 50m, CurrencyEnum.USD);
                uow.Complete();
                (poolId, aliceStake, bobStake, carolStake) = (march.Id, a.Id, b.Id, c.Id);
            }

            var helper = new PoolReportHelper();
            List<PokerPoolContract> contracts;
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                contracts = uow.PokerPoolContracts.GetPoolContracts(poolId, true, true).ToList();
            helper.CalculatePool(poolId, helper.GetCtdAllTourns(contracts), helper.GetAuditCoverage(), false, CancellationToken.None);

            // Expected fee per stake: Alice's postpaid 50 EUR shows as 55 USD, a rate of 1.1 here.
            // Bob's prepaid fee is the 70 from his next-pool stake, not the 50 set on this one.
            // Carol is prepaid but has no next-pool stake, so she gets null.
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal(new decimal?[] { 55m, 70m, null }, new[] { aliceStake, bobStake, carolStake }.Select(x => uow.ContractTournDescriptions.Get(x).PoolContractDetails.PoolFeeUsd));
        }

        [Fact]
        public void PoolHousekeepingFindsLeavingPlayersKeepsLogsAndStoresTheStructure()
        {
            int poolId, alicePlayer, bobPlayer, carolPlayer, firstSetup, secondSetup;
            using (var uow = Crm.Fresh())
            {
                var description = Crm.SpinDescription();
                // A second multiplier setup starts at tournament number 1000. Alice's tournaments
                // 1000 and 1001 fall under it, while tournaments 5 and 7 stay under the first
                // setup.
                description.MultipliersSetups.Add(Crm.Setup(0.7m, 1000, 3, 4));
                var february = Crm.Pool(uow, "February");
                uow.Complete();
                var march = Crm.Pool(uow);
                uow.Complete();
                var april = Crm.Pool(uow, "April");
                var alice = Crm.Hero(uow, "alice");
                var bob = Crm.Hero(uow, "bob");
                var carol = Crm.Hero(uow, "carol");
                Crm.Stake(uow, february, alice, description);
                var leaving = Crm.Stake(uow, march, alice, description);
                // The expected ExitPoolPlayers of Alice rests on turning off auto-prolongation on
                // both the stake and its contract.
                leaving.Autoprolongate = false;
                ((PokerPoolContract)leaving.Contract).AutoProlongation = false;
                Crm.Stake(uow, march, bob, description);
                Crm.Stake(uow, april, carol, description);
                uow.Tournaments.AddRange(new[] { Played(alice, 5, 100m, 1m), Played(alice, 1000, 200m, 2m), Played(alice, 1001, -50m, -1m), Played(bob, 7, 30m, 1m) });
                uow.Complete();
                (poolId, alicePlayer, bobPlayer, carolPlayer) = (march.Id, alice.PlayerId, bob.PlayerId, carol.PlayerId);
                (firstSetup, secondSetup) = (description.MultipliersSetups.Single(x => x.FirstTournNumber == 1).Id, description.MultipliersSetups.Single(x => x.FirstTournNumber == 1000).Id);
            }
            // Runs after the data is committed and before the helpers below read it.
            GlobalPoolContext.Initialize();

            // Alice held a stake in the earlier pool, and Carol holds one only in the later pool.
            // Only Alice stops prolongating, so she is the one who leaves.
            var players = new PrevNextPoolHelper(poolId);
            Assert.Equal(new[] { alicePlayer }, players.PrevPoolPlayers);
            Assert.Equal(new[] { carolPlayer }, players.NextPoolPlayers);
            Assert.Equal(new[] { alicePlayer }, players.ExitPoolPlayers);

            // Saving writes one log per stake in this pool, which means Alice and Bob.
            // DeletePoolLogs then removes every log of the pool again.
            PoolLogsHelper.SavePoolLogs(poolId);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal(new[] { alicePlayer, bobPlayer }, uow.ContractTournDescriptionLogs.Find(x => x.PoolId == poolId).Select(x => x.ContractLog.UserId).OrderBy(x => x));
            PoolLogsHelper.DeletePoolLogs(poolId);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Empty(uow.ContractTournDescriptionLogs.Find(x => x.PoolId == poolId));

            // The structure is stored as JSON on the pool. The expected rows per setup and player
            // are: Alice with 1 game of 100 under the first setup, Alice with 2 games of 200 − 50
            // = 150 under the second, and Bob with 1 game of 30.
            PoolStructureHelper.SavePoolStructure(poolId);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var structure = JsonConvert.DeserializeObject<List<StoredPoolStructureItem>>(uow.PoolPeriods.Get(poolId).StructureJson);
                Assert.Equal(new[] { (firstSetup, alicePlayer, 1, 100d), (secondSetup, alicePlayer, 2, 150d), (firstSetup, bobPlayer, 1, 30d) },
                    structure.Select(x => (x.MultID, x.PlayerID, x.GamesCount, x.ChipEvSum)).OrderBy(x => x.PlayerID).ThenBy(x => x.MultID));
            }
        }

        [Fact]
        public void SetupDatesFollowTheirFirstTournamentsAndParticipationCarriesToTheNewestSetup()
        {
            int descriptionId, stakeId, firstSetup, secondSetup;
            using (var uow = Crm.Fresh())
            {
                var description = Crm.SpinDescription();
                var hero = Crm.Hero(uow);
                var stake = Crm.Stake(uow, Crm.Pool(uow), hero, description, part01: 0.5m);
                // Tournament 5 on day 1 opens the first setup. Tournament 1000 on day 10 opens the
                // second setup and so closes the first. Tournament 1001 on day 11 leaves the
                // second setup open-ended.
                uow.Tournaments.AddRange(new[] { Played(hero, 5, 0m, 0m, Crm.Day.AddDays(1)), Played(hero, 1000, 0m, 0m, Crm.Day.AddDays(10)), Played(hero, 1001, 0m, 0m, Crm.Day.AddDays(11)) });
                uow.Complete();
                // The second setup is added after the tournaments are committed, so nothing has
                // set its dates or participation before the helpers run.
                description.MultipliersSetups.Add(Crm.Setup(0.7m, 1000, 3, 4));
                // A description with no setups yet is passed over.
                var bare = Crm.SpinDescription(PokerRoomEnum.Winamax);
                bare.MultipliersSetups.Clear();
                uow.TournDescriptions.Add(bare);
                uow.Complete();
                (descriptionId, stakeId) = (description.Id, stake.Id);
                (firstSetup, secondSetup) = (description.MultipliersSetups.Single(x => x.FirstTournNumber == 1).Id, description.MultipliersSetups.Single(x => x.FirstTournNumber == 1000).Id);
            }

            var messages = new List<string>();
            // The callback collects each log message. One of them is checked at the end.
            MultSetupHelper.UpdateAll(false, true, (message, ok) => messages.Add(message));
            // Carries the stake's participation to the newest setup, so the 0.5 given as part01
            // appears on the second setup.
            MultSetupHelper.ProlongateParticipationSetups(descriptionId);

            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var first = uow.TournamentMultipliersSetups.Get(firstSetup);
                var second = uow.TournamentMultipliersSetups.Get(secondSetup);
                Assert.Equal((Crm.Day.AddDays(1), Crm.Day.AddDays(10)), (first.FirstTournDateTime, first.LastTournDateTime));
                // The first setup ends on day 10, where the second begins. The second setup has no
                // end yet.
                Assert.Equal((Crm.Day.AddDays(10), null), (second.FirstTournDateTime, second.LastTournDateTime));
                var carried = uow.TournamentParticipationSetups.GetSetups(stakeId, secondSetup).Single();
                Assert.Equal((0.5m, 1m), (carried.ParticipationList.MultParticipation01, carried.ParticipationList.MultParticipation02));
            }
            Assert.Contains($"Updated last tourn date for setup {firstSetup}: null => {Crm.Day.AddDays(10)}", messages);
        }
    }
}
