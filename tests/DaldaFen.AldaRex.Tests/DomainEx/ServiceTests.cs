/*
 * Drives the server-side import methods of DataImportFacade with tracker DTOs. Each test starts
 * from a fresh database through Crm.Fresh, and some seed a hero screen name. Results are read back
 * either through the same unit of work or through a new UnitOfWork over its own SchoolDBContext,
 * which shows what was committed. The tests cover tournament uploads with their summaries, stream
 * logs and client action logs, audit records and the merging of audit coverage ranges. The last
 * test checks the mapping of GGPokerok audit, balance and PokerCraft models to their stored
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.DLL.GGPokerok.Audit;
using DaldaFen.AldaRex.DLL.GGPokerok.AuditCsv;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>The server side of the tracker's uploads (the web API passes its unit of work and ServiceMapperProfile9.Mapper).</summary>
    [Collection("Db")]
    public class ServiceTests
    {
        /// <summary>
        /// Must match the seeded hero by name and room, since uploads are looked up through this
        /// screen name.
        /// </summary>
        private static readonly ScreenNameDTO HeroDto = new ScreenNameDTO { Name = "hero", PokerRoom = PokerRoomEnum.PokerStars, IsActive = true };

        /// <summary>
        /// Builds a won spin with a 10 buy-in, split 9.3 to the prize pool and 0.7 rake. It carries
        /// a distinct value in every summary field, so each stored value can be traced back to its
        /// source. HData is encrypted here, and the test expects it to be stored decrypted.
        /// </summary>
        private static TournamentDTO WonSpin(long number) => new TournamentDTO
        {
            ScreenName = HeroDto, Number = number, DateTimeRegister = Crm.Day.AddDays(1), TableSize = 3, StartingStackSize = 500, PokerGame = PokerGameEnum.Holdem, PokerLimit = PokerLimitEnum.NoLimit,
            Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, HandHistoryVerification = ImportDataSource.CRMSystem, IsComplete = true,
            Buyin = new BuyinDTO { PrizePoolValue = 9.3m, RakeValue = 0.7m, Currency = CurrencyEnum.USD },
            Summary = new TournSummaryDTO { ChipEvWon = 250m, HyperEvWon = 8.65m, HyperEvWonCustom = 4.7m, HyperEvWonWithTopJack = 8.65m, MoneyNetWon = 20m, MoneyNetWonCustom = 10m, ChipNetWonShowdown = 600m, ChipNetWonNoShowdown = 400m, Hands = 12,
                AllCalcSummary = new TournamentCalcSummaryDTO(), ReliableCalcSummary = new TournamentCalcSummaryDTO() },
            HData = EncryptionHelper.Encrypt("speed hack")
        };

        [Fact]
        public void TrackerTournamentsStockLogsAndActionLogsLandAsRows()
        {
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow);
                // The hero is staked for the spin description before the upload. uow.Complete
                // commits the hero and the stake so the import can find them.
                Crm.Stake(uow, Crm.Pool(uow), hero, Crm.SpinDescription(), part01: 0.5m);
                uow.Complete();
                var facade = new DataImportFacade();

                var log = facade.ServiceTournamentsList(new TournamentListDTO { Tournaments = new List<TournamentDTO> { WonSpin(100), WonSpin(101) } }, true, uow, ServiceMapperProfile9.Mapper);

                // The log reports the source as HTVerified, although each DTO says CRMSystem.
                Assert.Equal((DataImportStatusEnum.Success, DataImportSourceEnum.HTVerified, "hero"), (log.DataImportStatus, log.DataImportSource, log.ScreenName));
                Assert.Contains("tourn records: total 2, new 2", log.Details);
                // Two tournaments in one call produce exactly one import log row.
                Assert.Single(uow.DataImportLogs.GetAll());
                var saved = uow.Tournaments.Find(x => x.ScreenNameId == hero.Id).OrderBy(x => x.Number).ToList();
                Assert.Equal(new long[] { 100, 101 }, saved.Select(x => x.Number));
                var t = saved[0];
                // ChipNetWon is expected as 1000, which is the 600 showdown chips plus the 400
                // non-showdown chips. Hacked is true and HackData is the plain text that was
                // encrypted into HData.
                Assert.Equal((20m, 1000m, 8.65m, 3, 2d, true, "speed hack"), (t.Summary.MoneyNetWon, t.Summary.ChipNetWon.Value, t.Summary.HyperEvWon.Value, t.Summary.AlgorithmMode.Value, t.Multiplier.Value, t.Hacked.Value, t.HackData));
                // AllCalcSummary is sent empty but comes back filled: PoolEV is 4.7 (the DTO's
                // HyperEvWonCustom), PoolNW is 0 and NetWon is 10.
                Assert.Equal((4.7m, 0m, 10m), (t.Summary.AllCalcSummary.PoolEV.Value, t.Summary.AllCalcSummary.PoolNW.Value, t.Summary.AllCalcSummary.NetWon.Value));

                facade.SaveHyperTrackerStreamLogs(new StreamLogListDTO { Logs = new List<StreamLogDTO>
                {
                    new StreamLogDTO { PlayerId = hero.PlayerId, CreatedAt = Crm.Day, LogType = StreamLogType.SessionTrackerLogger, LogLevel = StreamLogLevel.Warning, ShortLogMessage = "table lost", SessionGuid = "s1" },
                    new StreamLogDTO { PlayerId = hero.PlayerId, CreatedAt = Crm.Day, LogType = StreamLogType.BaseLogger, LogLevel = StreamLogLevel.Error, ShortLogMessage = "crash", DetailLogMessage = "stack", SessionGuid = "s1" }
                } }, uow, ServiceMapperProfile9.Mapper);
                facade.SaveClientActionLog(new LogDTO { PlayerId = hero.PlayerId, DateTime = Crm.Day, LogType = TrackerLogTypeEnum.RoomTrackingStarted, LogDescription = "PokerStars" }, uow, ServiceMapperProfile9.Mapper);

                // A separate context reads from the database, so these assertions see saved rows
                // rather than entities still tracked by uow.
                using (var other = new UnitOfWork(new SchoolDBContext()))
                {
                    // The messages are sorted before comparing because the order in storage is not
                    // asserted.
                    Assert.Equal(new[] { "crash", "table lost" }, other.HyperTrackerStreamLogs.GetAll().Where(x => x.PlayerId == hero.PlayerId && x.SessionGuid == "s1").Select(x => x.ShortLogMessage).OrderBy(x => x));
                    // Single relies on the fresh database holding only this one action log.
                    var action = other.HyperTrackerLogs.GetAll().Single();
                    Assert.Equal((hero.PlayerId, TrackerLogTypeEnum.RoomTrackingStarted, "PokerStars"), (action.PlayerId, action.LogType, action.LogDescription));
                }
            }
        }

        [Fact]
        public void TrackerAuditRecordsAreSavedOnceWithTheirCoverage()
        {
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow);
                uow.Complete();
                var list = new AuditRecordMapListDTO
                {
                    ScreenName = HeroDto, FromDate = new DateTime(2019, 1, 5), ToDate = new DateTime(2019, 1, 6),
                    Records = new List<AuditRecordMapDTO>
                    {
                        new AuditRecordMapDTO { DateTime = new DateTime(2019, 1, 5, 22, 0, 0), Action = "Tournament Registration", Number = 2512345678, Amount = -3m, AccountCurrency = "USD", TournDescription = "$3 NLHE Spin & Go" },
                        new AuditRecordMapDTO { DateTime = new DateTime(2019, 1, 5, 22, 6, 0), Action = "Tournament Won", Number = 2512345678, Amount = 6m, AccountCurrency = "USD", TournDescription = "$3 NLHE Spin & Go" }
                    }
                };
                var facade = new DataImportFacade();

                var log = facade.ServiceAuditRecordsList(list, uow, ServiceMapperProfile9.Mapper);
                // The second call with the same list must add nothing, so records already stored
                // are recognised as duplicates.
                var again = facade.ServiceAuditRecordsList(list, uow, ServiceMapperProfile9.Mapper);

                Assert.Equal((DataImportStatusEnum.Success, "audit: total 2, new 2"), (log.DataImportStatus, log.Details));
                Assert.Equal((DataImportStatusEnum.Success, "audit: total 2, new 0"), (again.DataImportStatus, again.Details));
                var records = uow.AuditRecords.Find(x => x.ScreenNameId == hero.Id).ToList();
                Assert.Equal(2, records.Count);
                Assert.All(records, r => Assert.Equal(("$3 NLHE Spin & Go", CurrencyEnum.USD), (r.TournamentDescription.Name, r.Currency)));
                // The stored coverage begins at the list's FromDate at midnight but ends at the
                // last record's time, 22:06, not at ToDate.
                Assert.Equal((new DateTime(2019, 1, 5), new DateTime(2019, 1, 5, 22, 6, 0)), uow.AuditDateRanges.GetScreenNameRanges(hero.Id).Select(x => (x.BeginDate, x.EndDate)).Single());
            }
        }

        [Fact]
        public void AuditCoverageMergesOverlappingAndContainedRanges()
        {
            // Only the id is kept so that every later call works without the seeding unit of work.
            int heroId;
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow);
                uow.Complete();
                heroId = hero.Id;
            }
            var facade = new DataImportFacade();
            DateTime D(int day) => Crm.Day.AddDays(day);
            (DateTime, DateTime)[] Ranges()
            {
                // A new context on each call ensures that every assertion sees what is committed
                // at that moment.
                using (var uow = new UnitOfWork(new SchoolDBContext()))
                    return uow.AuditDateRanges.GetScreenNameRanges(heroId).Select(x => (x.BeginDate, x.EndDate)).OrderBy(x => x.BeginDate).ToArray();
            }

            // Worked trace: days 1–5 and 4–8 overlap and merge into 1–8. Days 10–12 stay a
            // separate range. Days 2–3 lie inside 1–8 and change nothing.
            facade.UpdateAuditHistoryCoverage(heroId, D(1), D(5));
            facade.UpdateAuditHistoryCoverage(heroId, D(4), D(8));
            facade.UpdateAuditHistoryCoverage(heroId, D(10), D(12));
            facade.UpdateAuditHistoryCoverage(heroId, D(2), D(3));
            Assert.Equal(new[] { (D(1), D(8)), (D(10), D(12)) }, Ranges());

            using (var uow = new UnitOfWork(new SchoolDBContext()))
                facade.UpdateAuditHistoryCoverage(heroId, D(8), D(10), uow);
            Assert.Equal(new[] { (D(1), D(12)) }, Ranges());
        }

        [Fact]
        public void GGPokerokAuditBalanceAndPokerCraftRecordsMapToTheStoredRecords()
        {
            var stored = new GGPokerokAuditRecord { Id = 5, AuditId = 77, Date = Crm.Day, Type = "Tournament", Amount = -10m, Balance = 90m, Description = "Spin & Gold #1", TransactionId = "tx1" };

            var item = stored.ToDto();
            Assert.Equal((77, Crm.Day, "Tournament", -10m, 90m, "Spin & Gold #1", "tx1"), (item.Id.Value, item.Date, item.Type, item.Amount, item.Balance, item.Description, item.TransactionId));
            var back = item.ToDomain();
            Assert.Equal(77, back.AuditId);
            Assert.True(back.SmartCompare(stored));
            var balance = new GGPokerokBalanceRecord { Date = Crm.Day, Type = "Tournament", Amount = -10m, Balance = 90m, Description = "Spin & Gold #1", TransactionId = "tx1" }.ToDomain();
            // The balance record carries neither the row Id nor an AuditId, yet it still compares
            // equal to the stored record through SmartCompare.
            Assert.True(balance.SmartCompare(stored));

            // The nested PokerCraft objects are flattened into prefixed properties. FromTime stays
            // the same long value.
            var session = new PokerCraftTournament
            {
                SessionId = "s9", TourneyId = "t9", Currency = "USD", FromTime = 1709251200000, ToTime = 1709251500000, HandCount = 14, SpinAndGoldMultiplier = 3, StartingChips = 500,
                TourneyBuyIn = new PokerCraftBuyIn { Type = "Cash", BuyIn = 10m, SortValue = 10m },
                TourneyTotalPrize = new PokerCraftTotalPrize { Type = "Cash", Currency = "USD", Prize = 30m },
                TourneyPrizeSummary = new List<PokerCraftPrize> { new PokerCraftPrize { Kind = "Cash", Type = "Prize", Amount = 30m, Currency = "USD" } },
                ExchangeRateInfo = new PokerCraftExchangeRateInfo { Common = 1.1m }
            }.ToDomain();
            Assert.Equal(("s9", "t9", 1709251200000L, 14, 3d, 500), (session.SessionId, session.TourneyId, session.FromTime, session.HandCount, session.SpinAndGoldMultiplier, session.StartingChips));
            Assert.Equal(("Cash", 10m, 10m, "USD", 30m), (session.TourneyBuyIn_Type, session.TourneyBuyIn_BuyIn, session.TourneyBuyInSortValue, session.TourneyTotalPrize_Currency, session.TourneyTotalPrize_Prize));
            // No extracted prize is supplied, so both extracted fields are expected to be null.
            Assert.Equal(("Cash", 30m, null, null, 1.1m), (session.TourneyPrizeSummary_Kind, session.TourneyPrizeSummary_Amount, session.TourneyPrizeExtracted_Kind, session.TourneyPrizeExtracted_Amount, session.ExchangeRateInfo_Common));
        }
    }
}
