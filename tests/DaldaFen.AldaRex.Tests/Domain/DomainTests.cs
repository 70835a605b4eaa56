/*
 * Each test gets a fresh seeded database from Db.Fresh, builds an entity graph, saves it with the
 * unit of work's Complete, then queries the repositories and checks what comes back. Some tests
 * then open a second UnitOfWork or a raw SchoolDBContext. That context points at the same
 * DataDirectory the last Fresh call set and starts with no tracked entities, so it shows what was
 * really written to the file. The last test fills the database, disposes its unit of work and only
 * then calls GlobalPoolContext.Initialize, and reads its cache afterwards. All tests share the Db
 * collection, so they never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DataCache;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Domain
{
    /// <summary>
    /// Joining DbCollection puts these tests in its non-parallel collection; otherwise parallel
    /// tests could repoint the process-wide DataDirectory while another test is still using it.
    /// </summary>
    [Collection("Db")]
    public class DomainTests
    {
        /// <summary>
        /// Builds an unsaved screen name with its own new player, whose username is the name
        /// prefixed with "u_", so "ace" gets owner "u_ace". Adding only the screen name to a
        /// repository also saves this player, because it is part of the same object graph.
        /// </summary>
        static ScreenName NewScreenName(string name, PokerRoomEnum room = PokerRoomEnum.PokerStars)
        {
            return new ScreenName { Name = name, PokerRoom = room, Player = new Player { Username = "u_" + name } };
        }

        /// <summary>
        /// Sorting the numbers makes each assertion independent of the row order the repository
        /// returns.
        /// </summary>
        static long[] Numbers(IEnumerable<Tournament> tournaments)
        {
            return tournaments.Select(t => t.Number).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void NewDatabaseIsCreatedAndSeeded()
        {
            // Nothing is added in this test, so every row checked below must come from the
            // initializer's Seed.
            using (var uow = Db.Fresh())
            {
                // The seed must hold "Tournament Won" with the matching action type;
                // AuditRecordsGiveTotalRakeAndRewards also looks up seeded names such as
                // "Tournament Registration".
                Assert.Contains(uow.AuditActionDescriptions.GetAll(), d => d.Name == "Tournament Won" && d.ActionType == AuditActionTypeEnum.TournamentWon);
                Assert.NotEmpty(uow.AuditGameDescriptions.GetAll());
                Assert.NotEmpty(uow.AuditTournDescriptions.GetAll());
            }
        }

        [Fact]
        public void CompleteWithLogsWritesChangeLogsOfModifiedAndDeleted()
        {
            using (var uow = Db.Fresh())
            {
                var player = new Player { Username = "alice", FirstName = "Alice" };
                var sn = new ScreenName { Name = "ace", PokerRoom = PokerRoomEnum.PokerStars, Player = player };
                uow.Players.Add(player);
                uow.ScreenNames.Add(sn);
                // This first save gives the player and screen name their ids and stored values, so
                // the edit and delete below are tracked as changes to saved rows rather than as
                // new inserts.
                uow.Complete();

                player.FirstName = "Alicia";
                uow.ScreenNames.Remove(sn);
                // CompleteWithLogs takes a user id, a label and a change guid. The assertions
                // expect a Modified log holding the FirstName property with its old and new
                // values, and a Deleted log for the screen name whose OldValue is its name. Both
                // logs carry the given user id and guid.
                uow.CompleteWithLogs(player.Id, "edit", "g1");

                var logs = uow.ChangeLogs.GetAll();
                Assert.Contains(logs, l => l.ChageType == ChangeLogType.Modified && l.EntityId == player.Id && l.PropertyName == "FirstName" && l.OldValue == "Alice" && l.NewValue == "Alicia" && l.UserId == player.Id && l.ChangeGuid == "g1");
                Assert.Contains(logs, l => l.ChageType == ChangeLogType.Deleted && l.EntityName == "ScreenName" && l.OldValue == "ace");
                // Once the delete is saved, Get with the removed id returns null.
                Assert.Null(uow.ScreenNames.Get(sn.Id));
            }
        }

        [Fact]
        public void ScreenNamesAreFoundByCurrentAndOldNameAndPlayersByContract()
        {
            using (var uow = Db.Fresh())
            {
                var bob = new Player { Username = "bob" };
                // This screen name was renamed from "OldBob" to "NewBob". The next one is an
                // unrelated screen name currently called "OldBob" in another room, so the room
                // filter must keep it out of the lookups below.
                uow.ScreenNames.Add(new ScreenName { Name = "NewBob", OldName = "OldBob", PokerRoom = PokerRoomEnum.PokerStars, Player = bob });
                uow.ScreenNames.Add(new ScreenName { Name = "OldBob", PokerRoom = PokerRoomEnum.PartyPoker, Player = new Player { Username = "other" } });
                // Only bob gets a contract, so each contract query below must return bob alone.
                uow.PokerPoolContracts.Add(new PokerPoolContract { User = bob, CreationDate = DateTime.UtcNow });
                uow.Complete();

                // The search text differs from the stored former name only by case, and it still
                // finds the renamed screen name.
                Assert.Equal("NewBob", uow.ScreenNames.FindScreenName("oldbob", PokerRoomEnum.PokerStars)?.Name);
                // Leading and trailing spaces and case in the search text are ignored.
                Assert.Equal("NewBob", uow.ScreenNames.GetScreenNames(" newbob ", PokerRoomEnum.PokerStars).Single().Name);
                // Querying by the former name yields only the current name "NewBob"; the screen
                // name holding that name in the other room is not included.
                Assert.Equal(new[] { "NewBob" }, uow.ScreenNames.GetOtherScreenNames("OldBob", PokerRoomEnum.PokerStars));
                Assert.Empty(uow.ScreenNames.GetScreenNames("nobody", PokerRoomEnum.PokerStars));
                Assert.Equal("bob", uow.Users.GetUsersWhoHasContract().Single().Username);
                // The player comes back with its Contracts loaded, and bob has exactly one.
                Assert.Single(uow.Players.GetPlayersWithContract().Single(p => p.Username == "bob").Contracts);
            }
        }

        [Fact]
        public void TournamentsOfScreenNameByDateNumberDescriptionBuyinAndLast()
        {
            using (var uow = Db.Fresh())
            {
                var sn = NewScreenName("ace");
                // Five tournaments numbered 100 to 104 are registered at noon on days 1 to 5. The
                // first three have a 3.25 + 0.25 buy-in (3.5 in total) and the last two a 10 + 1
                // buy-in.
                for (int i = 0; i < 5; i++)
                    sn.Tournaments.Add(new Tournament { Number = 100 + i, TableSize = 3, DateTimeRegister = new DateTime(2021, 1, 1 + i, 12, 0, 0),
                        Buyin = new TournamentBuyin { PrizePoolValue = i < 3 ? 3.25m : 10m, RakeValue = i < 3 ? 0.25m : 1m, Currency = CurrencyEnum.USD } });
                uow.ScreenNames.Add(sn);
                uow.Complete();

                // This description matches table size 3, USD and a 3.5 total buy-in, which only
                // tournaments 100 to 102 have.
                var des = new TournamentDescription { Name = "spin", PokerRoom = PokerRoomEnum.PokerStars, TableSize = 3, BuyinTotalValue = 3.5m, BuyinCurrency = CurrencyEnum.USD };
                // The window runs from the start of day 2 to the last second of day 4, so it holds
                // 101, 102 and 103.
                DateTime from = new DateTime(2021, 1, 2), to = new DateTime(2021, 1, 4, 23, 59, 59);
                // With only the window as filter, all three tournaments registered in it come
                // back.
                Assert.Equal(new long[] { 101, 102, 103 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, false, false, from, to)));
                // The number-range overload keeps 102 through 103, both ends included.
                Assert.Equal(new long[] { 102, 103 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, true, 102L, 103L)));
                // Adding the description leaves 101 and 102, the only tournaments in the window
                // with a 3.5 total buy-in.
                Assert.Equal(new long[] { 101, 102 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, true, from, to, des)));
                // This buy-in overload is only reachable through a cast to the concrete
                // repository. It matches 10 + 1 USD, and of those only 103 is in the window,
                // because 104 falls on day 5.
                Assert.Equal(new long[] { 103 }, Numbers(((TournamentRepository)uow.Tournaments)
                    .GetScreenNameTournaments(sn.Id, false, from, to, new TournamentBuyin { PrizePoolValue = 10m, RakeValue = 1m, Currency = CurrencyEnum.USD })));
                // With the window widened to day 1, null number and description, and a final
                // argument of 2, only 100 and 101 come back, the two earliest of the four in
                // range.
                Assert.Equal(new long[] { 100, 101 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, false, new DateTime(2021, 1, 1), to, null, null, 2)));
                // A starting number of 102, a final argument of 1 and the description give just
                // 102: 101 is below the start number and 103 fails the buy-in.
                Assert.Equal(new long[] { 102 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, true, from, to, 102L, null, 1, des)));
            }
        }

        [Fact]
        public void PoolPeriodsCurrentNextPreviousContractsAndCorrections()
        {
            using (var uow = Db.Fresh())
            {
                // Pool P1 holds Eastern-time now and ends an hour or two later, before UTC now (4-5 hours ahead).
                var et = DateTime.UtcNow.UtcToEasternTime();
                // t0 is the top of the Eastern hour plus two hours, so Eastern now lies one to two
                // hours before t0.
                var t0 = new DateTime(et.Year, et.Month, et.Day, et.Hour, 0, 0).AddHours(2);
                var pools = Enumerable.Range(0, 3).Select(i =>
                {
                    // Pool i begins at t0 plus 30 × (i − 2) days and lasts 30 days less 1 ms. So
                    // P0 covers t0 − 60 to t0 − 30 days, P1 covers t0 − 30 days up to just before
                    // t0, and P2 starts at t0.
                    DateTime begin = t0.AddDays(30 * (i - 2)), end = begin.AddDays(30).AddMilliseconds(-1);
                    // Only the second room's dates are shifted three days later; the check at 181
                    // depends on this.
                    return new PoolPeriod { Name = "P" + i, PokerStarsBeginDate = begin, PokerStarsEndDate = end, PartyPokerBeginDate = begin.AddDays(3), PartyPokerEndDate = end.AddDays(3), WinamaxBeginDate = begin, WinamaxEndDate = end };
                }).ToList();
                pools.ForEach(uow.PoolPeriods.Add);
                var sn = NewScreenName("pooler");
                // The contract is in P1 and reached only through ctd, so saving ctd also saves the
                // contract, the player, the screen name and the description.
                var contract = new PokerPoolContract { User = sn.Player, Pool = pools[1], CreationDate = DateTime.UtcNow };
                var des = new TournamentDescription { Name = "spin", PokerRoom = PokerRoomEnum.PokerStars };
                var ctd = new ContractTournDescription { Contract = contract, Description = des, ScreenName = sn };
                uow.ContractTournDescriptions.Add(ctd);
                // The two corrections both target P1: +12.5 from P0 and −2.25 from P2. So P1's
                // total is 10.25, and 12.5 when only source P0 is counted.
                uow.PoolCorrections.Add(new PoolCorrection { SourcePool = pools[0], TargetPool = pools[1], CntTournDesc = ctd, Reliable = new CorrectionDetails { Amount = 12.5m } });
                uow.PoolCorrections.Add(new PoolCorrection { SourcePool = pools[2], TargetPool = pools[1], CntTournDesc = ctd, Reliable = new CorrectionDetails { Amount = -2.25m } });
                uow.Complete();

                // The Eastern-time now lies inside P1, so P1 is current, P2 is next and P0 is
                // previous.
                Assert.Equal("P1", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.PokerStars).Name);
                Assert.Equal("P2", uow.PoolPeriods.GetNextPool(PokerRoomEnum.PokerStars).Name);
                Assert.Equal("P0", uow.PoolPeriods.GetPreviousPool(PokerRoomEnum.Winamax).Name);
                // This day is one day after P1 begins, at t0 − 30 days.
                var day = t0.AddDays(-29);
                // No dates were set for this room, yet the expected pool is P1, the one holding
                // this day under the shared begin and end dates.
                Assert.Equal("P1", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.GGPoker, day).Name);
                // With the three-day shift, P1 starts at t0 − 27 days for the second room, so this
                // day still falls in P0.
                Assert.Equal("P0", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.PartyPoker, day).Name);
                // With P1 as both pool bounds, the player's one contract comes back.
                Assert.Equal(contract.Id, uow.PokerPoolContracts.GetPlayerContracts(sn.PlayerId, pools[1].Id, pools[1].Id, true, true).Single().Id);
                Assert.Equal(contract.Id, uow.PokerPoolContracts.GetPoolContracts(pools[1].Id).Single().Id);
                Assert.Equal(10.25m, uow.PoolCorrections.GetPoolCorrectionTotalAmount(pools[1].Id));
                Assert.Equal(12.5m, uow.PoolCorrections.GetPoolCorrectionTotalAmount(pools[1].Id, pools[0].Id));
            }

            // A result's copy carries the calculated coefficient and anti-CFC winnings too.
            var result = new PoolPeriodResult();
            result.ReliableResults.Coefficient = 1.25;
            result.ReliableResults.AntiCfcEvWinnings = 40m;
            // Clone returns object, hence the cast; comparing both values as one tuple reports any
            // mismatch in a single assertion.
            var copy = ((PoolPeriodResult)result.Clone()).ReliableResults;
            Assert.Equal((1.25, 40m), (copy.Coefficient, copy.AntiCfcEvWinnings));
        }

        [Fact]
        public void AuditRecordsGiveTotalRakeAndRewards()
        {
            using (var uow = Db.Fresh())
            {
                // Looks up a seeded action by name in English only; SingleOrDefault returns null
                // when no such row exists.
                AuditActionDescription Action(string name) => uow.AuditActionDescriptions.SingleOrDefault(x => x.Name == name && x.Language == LanguageEnum.EN);
                var rewards = new AuditActionDescription { Name = "StarsRewards", ActionType = AuditActionTypeEnum.StarsRewards };
                var cashback = new AuditActionDescription { Name = "Cashback", ActionType = AuditActionTypeEnum.PartyCashback };
                var game = new AuditGameDescription { Name = "$3.25+$0.25", BuyinPrizePoolValue = 3.25m, BuyinRakeValue = 0.25m };
                var stars = NewScreenName("stars");
                var party = NewScreenName("party", PokerRoomEnum.PartyPoker);
                // Puts every record at 10:00 on the given day of one month; the optional arguments
                // fill the coin balance, the game and the accrued amounts.
                void Add(ScreenName sn, int day, AuditActionDescription action, decimal amount, decimal balance = 0, AuditGameDescription g = null, decimal coins = 0, decimal tmoney = 0) =>
                    uow.AuditRecords.Add(new AuditRecord { ScreenName = sn, DateTime = new DateTime(2017, 7, day, 10, 0, 0), ActionDescription = action, Amount = amount, StarsCoinBalance = balance, GameDescription = g, AccruedStarsCoin = coins, AccruedTMoney = tmoney });
                // Two registrations at −3.5 and one unregistration at +3.5 for the 3.25 + 0.25
                // game leave one net registration, so the total rake at 220 is 0.25.
                Add(stars, 1, Action("Tournament Registration"), -3.5m, 100, game);
                Add(stars, 2, Action("Tournament Registration"), -3.5m, 150, game);
                Add(stars, 3, Action("Tournament Unregistration"), 3.5m, 120, game);
                Add(stars, 5, Action("Deposit (Player)"), 10m, 200);
                Add(stars, 10, rewards, 5m, coins: 300m, tmoney: 2m);
                // Cashback falls on days 2, 20 and 31. Day 31 is after the window's end on day 30,
                // so the total at 224 is 1.5 + 2.25 = 3.75.
                Add(party, 2, cashback, 1.5m);
                Add(party, 20, cashback, 2.25m);
                Add(party, 31, cashback, 7m);
                uow.Complete();

                DateTime from = new DateTime(2017, 7, 1), to = new DateTime(2017, 7, 30);
                Assert.Equal(0.25m, uow.AuditRecords.GetTotalRake(stars.Id, from, to));
                // StarsCoin: before 2017-07-06 from balance rises (50 + 80), after it accrued (300); in hundredths.
                Assert.Equal(5m + 4.3m + 2m, uow.AuditRecords.GetTotalRewards(stars.Id, from, to));
                // This window ends before day 6, so only the balance rises count: 50 + 80 = 130
                // hundredths, or 1.3. The rewards row on day 10 is outside it.
                Assert.Equal(1.3m, uow.AuditRecords.GetTotalRewards(stars.Id, from, new DateTime(2017, 7, 5, 23, 0, 0)));
                Assert.Equal(3.75m, uow.AuditRecords.GetTotalRewards(party.Id, from, to));
                // The records on days 1, 2, 3 and 5 are in range and the day 10 row is not, giving
                // four.
                Assert.Equal(4, uow.AuditRecords.GetRecords(stars.Id, from, new DateTime(2017, 7, 5, 23, 0, 0)).Count());
            }
        }

        [Fact]
        public void ImportLogsFindDuplicatesAndTrackerAndStreamLogsAreKept()
        {
            using (var uow = Db.Fresh())
            {
                var player = new Player { Username = "tracker" };
                // Logs one import of a 1234-length file for "ace", dated the first of a month.
                uow.DataImportLogs.Add(new DataImportLog { DateTime = new DateTime(2021, 3, 1), ScreenName = "ace", FileName = "a.txt", FileLength = 1234 });
                uow.HyperTrackerLogs.Add(new HyperTrackerLog { Player = player, LogType = TrackerLogTypeEnum.ApplicationStartup, LogDescription = "1.2.3" });
                uow.HyperTrackerStreamLogs.Add(new HyperTrackerStreamLog { Player = player, ShortLogMessage = "started", SessionGuid = "s1" });
                uow.Complete();

                // The stored log counts when its date is later than the given date (a month
                // earlier) and not when the given date is a day after it.
                Assert.True(uow.DataImportLogs.IsDuplicate(1234, "ace", new DateTime(2021, 2, 1)));
                Assert.False(uow.DataImportLogs.IsDuplicate(1234, "ace", new DateTime(2021, 3, 2)));
                // The overload with an integer argument finds no duplicate for a different length.
                Assert.False(uow.DataImportLogs.IsDuplicate(1235, "ace", 10));
                // With a null screen name and a matching length, the same overload still reports a
                // duplicate.
                Assert.True(uow.DataImportLogs.IsDuplicate(1234, null, 10));
                Assert.Equal("1.2.3", uow.HyperTrackerLogs.PlayerLogs(player.Id).Single().LogDescription);
                Assert.Equal("tracker", uow.HyperTrackerLogs.LogsWithPlayer().Single().Player.Username);
            }
            // A new unit of work has nothing tracked, so finding the stream log here shows it was
            // written to the database.
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal("s1", uow.HyperTrackerStreamLogs.Find(x => x.ShortLogMessage == "started").Single().SessionGuid);
        }

        [Fact]
        public void GGPokerokRecordsOfPeriodAndCoverage()
        {
            using (var uow = Db.Fresh())
            {
                var sn = NewScreenName("gg", PokerRoomEnum.GGPoker);
                // Before any record exists, the coverage range for id 0 is null.
                Assert.Null(uow.GGPokerokAuditRecords.GetCoverageDateRange(0));
                foreach (var day in new[] { 3, 9, 17 })
                {
                    // Records are added for days 3, 9 and 17 with amounts −3, −9 and −17. Each
                    // session runs from day × 1000 to day × 1000 + 500.
                    uow.GGPokerokAuditRecords.Add(new GGPokerokAuditRecord { ScreenName = sn, Date = new DateTime(2022, 5, day), Type = "Tournament", Amount = -day });
                    uow.GGPokerokSessionRecords.Add(new GGPokerokSessionRecord { ScreenName = sn, SessionId = "s" + day, FromTime = day * 1000L, ToTime = day * 1000L + 500 });
                }
                uow.Complete();

                // Starting at day 4 with no end keeps days 9 and 17.
                Assert.Equal(new[] { -9m, -17m }, uow.GGPokerokAuditRecords.GetRecords(sn.Id, new DateTime(2022, 5, 4), null).Select(r => r.Amount).OrderByDescending(a => a));
                // Coverage is the first and last record date, day 3 and day 17.
                Assert.Equal(new[] { new DateTime(2022, 5, 3), new DateTime(2022, 5, 17) }, uow.GGPokerokAuditRecords.GetCoverageDateRange(sn.Id));
                // With no start and an end of 9000, s3 (3000 to 3500) and s9 (starting at 9000)
                // are returned, while s17 is not.
                Assert.Equal(new[] { "s3", "s9" }, uow.GGPokerokSessionRecords.GetRecords(sn.Id, null, 9000).Select(r => r.SessionId).OrderBy(x => x));
            }
        }

        [Fact]
        public void FinanceTransactionsAccountsAndPoolWallets()
        {
            using (var uow = Db.Fresh())
            {
                var player = new Player { Username = "payer" };
                var cash = new TransactionAccount { Name = "Cash", Number = 1, Type = TransAccountType.Balance, Group = TransAccountGroup.Active };
                var fees = new TransactionAccount { Name = "Fees", Number = 2, Type = TransAccountType.ProfitLoss, Group = TransAccountGroup.Active };
                var tech = new TransactionAccount { Name = "Tech", Number = 3, Type = TransAccountType.Technical, Group = TransAccountGroup.Passive };
                // The type has one debit account and two credit accounts. A fresh context reads
                // the credit list back at 294, which shows that both links were stored.
                var type = new TransactionType { Name = "Fee", DebitAccounts = new List<TransactionAccount> { cash }, CreditAccounts = new List<TransactionAccount> { fees, tech } };
                // Each amount equals its day, 1, 15 and 28, so a date filter can be checked by
                // amount.
                foreach (var day in new[] { 1, 15, 28 })
                    uow.Transactions.Add(new Transaction { Type = type, DebitUser = player, DebitAccount = cash, CreditAccount = fees, FinAmount = day, TransDate = new DateTime(2022, 2, day), PeriodDate = new DateTime(2022, 2, 1), CreatedDate = DateTime.UtcNow });
                var usdt = new WalletType { Name = "USDT", Currency = "USDT" };
                uow.UserWallets.Add(new UserWallet { User = player, Type = usdt, WalletId = "T1", IsPoolWallet = true });
                uow.UserWallets.Add(new UserWallet { User = player, Type = usdt, WalletId = "T2" });
                uow.Complete();

                // From day 10 with no end, the amounts 15 and 28 remain.
                Assert.Equal(new[] { 15m, 28m }, uow.Transactions.GetTransactions(player.Id, new DateTime(2022, 2, 10), null).Select(t => t.FinAmount).OrderBy(a => a));
                Assert.Equal(3, uow.Transactions.GetTransactionsCount(player.Id));
                // Cash and Fees are Active and Tech is Passive, so the group query returns two.
                Assert.Equal(2, uow.TransactionAccounts.GetAccounts(TransAccountGroup.Active).Count());
                Assert.Equal("Tech", uow.TransactionAccounts.GetAccounts(TransAccountType.Technical).Single().Name);
                // Only the wallet T1 is flagged as a pool wallet.
                Assert.Equal("T1", uow.UserWallets.GetPoolWallets(true).Single().WalletId);
            }
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal(new[] { "Fees", "Tech" }, uow.TransactionTypes.GetAll().Single().CreditAccounts.Select(a => a.Name).OrderBy(n => n));
        }

        [Fact]
        public void TeamsPlayersPermissionsAndReportTournaments()
        {
            using (var uow = Db.Fresh())
            {
                var sn = NewScreenName("teamer");
                // Tournament 1 is saved only through the report entry, and tournament 2 through a
                // direct add; both belong to the same screen name.
                var played = new Tournament { Number = 1, ScreenName = sn };
                var other = new Tournament { Number = 2, ScreenName = sn };
                var team = new Team { Title = "Sharks" };
                var role = new TeamPlayerRole { Title = "Captain", Slug = "captain" };
                uow.TeamPlayers.Add(new TeamPlayer { Team = team, Player = sn.Player, Role = role, IsPlayer = true });
                uow.TeamPermissions.Add(new TeamPermission { Team = team, Permission = new TeamRolePermission { Title = "Reports", Slug = "reports" }, EnableVsDisable = true });
                var report = new TeamReport { Team = team, Player = sn.Player, Title = "Week", StartDate = new DateTime(2022, 1, 1), EndDate = new DateTime(2022, 1, 7) };
                uow.TeamReportTournaments.Add(new TeamReportTournament { TeamReport = report, Tournament = played, HyperEvWonCustom = 1.5m });
                uow.Tournaments.Add(other);
                uow.Complete();

                // Following TeamPlayer to Player to ScreenNames reaches the one screen name saved
                // with that player.
                Assert.Equal("teamer", uow.TeamPlayers.Find(x => x.TeamId == team.Id).Single().Player.ScreenNames.Single().Name);
                Assert.Equal("reports", uow.TeamPermissions.Find(x => x.TeamId == team.Id && x.EnableVsDisable).Single().Permission.Slug);
                // Of the two tournaments passed in, only the first has a report entry.
                Assert.Equal(1.5m, uow.TeamReportTournaments.GetByTournaments(new List<Tournament> { played, other }).Single().HyperEvWonCustom);
                // Get by id exposes the team's Reports, and here that is the one report saved
                // through its report tournament.
                Assert.Equal("Week", uow.Teams.Get(team.Id).Reports.Single().Title);
            }
        }

        [Fact]
        public void WebPortalCrmUserCampaignsAndBanners()
        {
            using (var uow = Db.Fresh())
            {
                var crm = new Player { Username = "crm" };
                uow.Players.Add(crm);
                uow.Complete();
                // The web user holds the player's id as a plain value, so the player had to be
                // saved first, at 329, to have one.
                var web = new WebUser { Email = "a@b.c", Username = "web", Password = "x", Salt = "s", Sex = "m", CrmUserId = crm.Id };
                uow.WebUsers.Add(web);
                var now = DateTime.Now;
                // "run" started a day ago and "later" starts tomorrow; the default campaign has no
                // start date. Of the three, "later" has the newest TimeStamp.
                var running = new AdvCampaign { Name = "run", IsEnabled = true, Type = CampaignType.Normal, StartDate = now.AddDays(-1), TimeStamp = new DateTime(2022, 3, 1) };
                uow.AdvCampaigns.Add(running);
                uow.AdvCampaigns.Add(new AdvCampaign { Name = "later", IsEnabled = true, Type = CampaignType.Normal, StartDate = now.AddDays(1), TimeStamp = new DateTime(2022, 3, 5) });
                uow.AdvCampaigns.Add(new AdvCampaign { Name = "default", IsEnabled = true, Type = CampaignType.Default, TimeStamp = new DateTime(2022, 3, 2) });
                uow.AdvBanners.Add(new AdvBanner { Campaign = running, Image = new byte[] { 1, 2, 3 } });
                uow.Complete();

                Assert.Equal(crm.Id, uow.WebUsers.GetCrmUser(web.Id).CrmUserId);
                // An id with no web user gives null; .Result blocks until the async call
                // completes.
                Assert.Null(uow.WebUsers.GetCrmUserAsync(web.Id + 1).Result);
                // "later" has not started yet and "default" is of the other type, so only "run"
                // counts as running.
                Assert.Equal("run", uow.AdvCampaigns.GetRunningCampaigns().Single().Name);
                Assert.Equal("default", uow.AdvCampaigns.GetDefaultCampaigns().Single().Name);
                // Timestamp returns the newest TimeStamp of all campaigns, here the one on
                // "later".
                Assert.Equal(new DateTime(2022, 3, 5), uow.AdvCampaigns.Timestamp());
                Assert.Equal(3, uow.AdvCampaigns.Count());
            }
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal(new byte[] { 1, 2, 3 }, uow.AdvBanners.Find(b => b.Campaign.Name == "run").Single().Image);

            // A session row written without its dates reads back with them empty.
            using (var db = new SchoolDBContext())
            {
                // The three arguments bind by position to @p0, @p1 and @p2.
                db.Database.ExecuteSqlCommand("INSERT INTO web_sessions (sess_id, sess_time, sess_lifetime) VALUES (@p0, @p1, @p2)", "s1", 0, 1440);
                WebSession session = db.Set<WebSession>().Single();
                Assert.Equal(("s1", (DateTime?)null, (DateTime?)null), (session.SessionId, session.CreateDate, session.UpdatedAt));
            }
        }

        [Fact]
        public void HandHistorySharingContractsAndReports()
        {
            using (var uow = Db.Fresh())
            {
                var buyer = new Player { Username = "buyer" };
                // This contract has an end date and a price. The one added next begins later and
                // has none, so the query at 372 returns only this contract.
                var contract = new HandHistorySharingContract { User = buyer, CreationDate = DateTime.UtcNow, BeginDate = new DateTime(2022, 1, 1), EndDate = new DateTime(2022, 2, 1), Price = 50m };
                uow.HandHistorySharingContracts.Add(new HandHistorySharingContract { User = buyer, CreationDate = DateTime.UtcNow, BeginDate = new DateTime(2022, 3, 1) });
                var sharing = new HandHistorySharing { Name = "Jan", BeginDate = new DateTime(2022, 1, 1), EndDate = new DateTime(2022, 1, 31), ExecuteDate = new DateTime(2022, 2, 1) };
                var report = new HandHistorySharingReport { Sharing = sharing, Contract = contract, SentDate = new DateTime(2022, 2, 1), FileName = "jan.zip" };
                uow.HandHistorySharingReportItems.Add(new HandHistorySharingReportItem { Report = report, Tournament = new TournamentDescription { Name = "spin" }, PlayedHandsCount = 10, ReceivedHandsCount = 8 });
                uow.Complete();

                Assert.Equal(50m, uow.HandHistorySharingContracts.GetContracts(new DateTime(2022, 1, 15), new DateTime(2022, 1, 20)).Single().Price);
                Assert.Equal("Jan", uow.HandHistorySharings.GetSharings(new DateTime(2022, 1, 1), new DateTime(2022, 2, 1)).Single().Name);
                Assert.Equal("jan.zip", uow.HandHistorySharingReports.GetReports(sharing.Id).Single().FileName);
                Assert.Equal(8, uow.HandHistorySharingReportItems.GetItems(report.Id).Single().ReceivedHandsCount);
                // GetSharing returns the sharing with its Reports and each report's Contract
                // loaded.
                Assert.Equal(contract.Id, uow.HandHistorySharings.GetSharing(sharing.Id).Reports.Single().Contract.Id);
            }
        }

        [Fact]
        public void GlobalPoolContextCachesPoolPeriods()
        {
            using (var uow = Db.Fresh())
            {
                var begin = new DateTime(2023, 1, 1);
                // Three back-to-back monthly pools C0 to C2, each ending 1 ms before the next one
                // begins.
                var pools = Enumerable.Range(0, 3).Select(i => new PoolPeriod { Name = "C" + i, PokerStarsBeginDate = begin.AddMonths(i), PokerStarsEndDate = begin.AddMonths(i + 1).AddMilliseconds(-1) }).ToList();
                foreach (var pool in pools)
                {
                    uow.PoolPeriods.Add(pool);
                    // Each pool is saved with its own Complete, one after another in list order.
                    uow.Complete();
                }
                uow.ScreenNames.Add(NewScreenName("cached"));
                uow.Complete();
            }
            // The unit of work is already disposed, so Initialize loads from what was saved to the
            // file in the current DataDirectory.
            GlobalPoolContext.Initialize();
            var cache = GlobalPoolContext.DbCache;
            var c1 = cache.PoolPeriods.Single(p => p.Name == "C1");
            Assert.Equal("C1", cache.PoolPeriods.GetPeriod(c1.Id).Name);
            // The cache gives C2 as the period after C1 and C0 as the one before it.
            Assert.Equal("C2", cache.PoolPeriods.GetNextPeriod(c1.Id).Name);
            Assert.Equal("C0", cache.PoolPeriods.GetPreviousPeriod(c1.Id).Name);
            Assert.Equal("cached", cache.ScreenNames.Single().Name);
        }
    }
}
