using System;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Domain
{
    [Collection("Db")]
    public class DomainTests
    {
        [Fact]
        public void NewDatabaseIsCreatedAndSeeded()
        {
            using (var uow = Db.Fresh())
            {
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
                uow.Complete();

                player.FirstName = "Alicia";
                uow.ScreenNames.Remove(sn);
                uow.CompleteWithLogs(player.Id, "edit", "g1");

                var logs = uow.ChangeLogs.GetAll();
                Assert.Contains(logs, l => l.ChageType == ChangeLogType.Modified && l.EntityId == player.Id && l.PropertyName == "FirstName" && l.OldValue == "Alice" && l.NewValue == "Alicia" && l.UserId == player.Id && l.ChangeGuid == "g1");
                Assert.Contains(logs, l => l.ChageType == ChangeLogType.Deleted && l.EntityName == "ScreenName" && l.OldValue == "ace");
                Assert.Null(uow.ScreenNames.Get(sn.Id));
            }
        }

        [Fact]
        public void ScreenNamesAreFoundByCurrentAndOldNameAndPlayersByContract()
        {
            using (var uow = Db.Fresh())
            {
                var bob = new Player { Username = "bob" };
                uow.ScreenNames.Add(new ScreenName { Name = "NewBob", OldName = "OldBob", PokerRoom = PokerRoomEnum.PokerStars, Player = bob });
                uow.ScreenNames.Add(new ScreenName { Name = "OldBob", PokerRoom = PokerRoomEnum.PartyPoker, Player = new Player { Username = "other" } });
                uow.PokerPoolContracts.Add(new PokerPoolContract { User = bob, CreationDate = DateTime.UtcNow });
                uow.Complete();

                Assert.Equal("NewBob", uow.ScreenNames.FindScreenName("oldbob", PokerRoomEnum.PokerStars)?.Name);
                Assert.Equal("NewBob", uow.ScreenNames.GetScreenNames(" newbob ", PokerRoomEnum.PokerStars).Single().Name);
                Assert.Equal(new[] { "NewBob" }, uow.ScreenNames.GetOtherScreenNames("OldBob", PokerRoomEnum.PokerStars));
                Assert.Empty(uow.ScreenNames.GetScreenNames("nobody", PokerRoomEnum.PokerStars));
                Assert.Equal("bob", uow.Users.GetUsersWhoHasContract().Single().Username);
                Assert.Single(uow.Players.GetPlayersWithContract().Single(p => p.Username == "bob").Contracts);
            }
        }

        static ScreenName NewScreenName(string name, PokerRoomEnum room = PokerRoomEnum.PokerStars)
        {
            return new ScreenName { Name = name, PokerRoom = room, Player = new Player { Username = "u_" + name } };
        }

        static long[] Numbers(System.Collections.Generic.IEnumerable<Tournament> tournaments)
        {
            return tournaments.Select(t => t.Number).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void TournamentsOfScreenNameByDateNumberDescriptionBuyinAndLast()
        {
            using (var uow = Db.Fresh())
            {
                var sn = NewScreenName("ace");
                for (int i = 0; i < 5; i++)
                    sn.Tournaments.Add(new Tournament { Number = 100 + i, TableSize = 3, DateTimeRegister = new DateTime(2021, 1, 1 + i, 12, 0, 0),
                        Buyin = new TournamentBuyin { PrizePoolValue = i < 3 ? 3.25m : 10m, RakeValue = i < 3 ? 0.25m : 1m, Currency = CurrencyEnum.USD } });
                uow.ScreenNames.Add(sn);
                uow.Complete();

                var des = new TournamentDescription { Name = "spin", PokerRoom = PokerRoomEnum.PokerStars, TableSize = 3, BuyinTotalValue = 3.5m, BuyinCurrency = CurrencyEnum.USD };
                DateTime from = new DateTime(2021, 1, 2), to = new DateTime(2021, 1, 4, 23, 59, 59);
                Assert.Equal(new long[] { 101, 102, 103 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, false, false, from, to)));
                Assert.Equal(new long[] { 102, 103 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, true, 102L, 103L)));
                Assert.Equal(new long[] { 101, 102 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, true, from, to, des)));
                Assert.Equal(new long[] { 103 }, Numbers(((CRM.Domain.Persistence.Repositories.TournamentRepository)uow.Tournaments)
                    .GetScreenNameTournaments(sn.Id, false, from, to, new TournamentBuyin { PrizePoolValue = 10m, RakeValue = 1m, Currency = CurrencyEnum.USD })));
                Assert.Equal(new long[] { 100, 101 }, Numbers(uow.Tournaments.GetScreenNameTournaments(sn.Id, false, new DateTime(2021, 1, 1), to, null, null, 2)));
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
                var t0 = new DateTime(et.Year, et.Month, et.Day, et.Hour, 0, 0).AddHours(2);
                var pools = Enumerable.Range(0, 3).Select(i =>
                {
                    DateTime begin = t0.AddDays(30 * (i - 2)), end = begin.AddDays(30).AddMilliseconds(-1);
                    return new PoolPeriod { Name = "P" + i, PokerStarsBeginDate = begin, PokerStarsEndDate = end, PartyPokerBeginDate = begin.AddDays(3), PartyPokerEndDate = end.AddDays(3), WinamaxBeginDate = begin, WinamaxEndDate = end };
                }).ToList();
                pools.ForEach(uow.PoolPeriods.Add);
                var sn = NewScreenName("pooler");
                var contract = new PokerPoolContract { User = sn.Player, Pool = pools[1], CreationDate = DateTime.UtcNow };
                var des = new TournamentDescription { Name = "spin", PokerRoom = PokerRoomEnum.PokerStars };
                var ctd = new ContractTournDescription { Contract = contract, Description = des, ScreenName = sn };
                uow.ContractTournDescriptions.Add(ctd);
                uow.PoolCorrections.Add(new PoolCorrection { SourcePool = pools[0], TargetPool = pools[1], CntTournDesc = ctd, Reliable = new CorrectionDetails { Amount = 12.5m } });
                uow.PoolCorrections.Add(new PoolCorrection { SourcePool = pools[2], TargetPool = pools[1], CntTournDesc = ctd, Reliable = new CorrectionDetails { Amount = -2.25m } });
                uow.Complete();

                Assert.Equal("P1", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.PokerStars).Name);
                Assert.Equal("P2", uow.PoolPeriods.GetNextPool(PokerRoomEnum.PokerStars).Name);
                Assert.Equal("P0", uow.PoolPeriods.GetPreviousPool(PokerRoomEnum.Winamax).Name);
                var day = t0.AddDays(-29);
                Assert.Equal("P1", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.GGPoker, day).Name);
                Assert.Equal("P0", uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.PartyPoker, day).Name);
                Assert.Equal(contract.Id, uow.PokerPoolContracts.GetPlayerContracts(sn.PlayerId, pools[1].Id, pools[1].Id, true, true).Single().Id);
                Assert.Equal(contract.Id, uow.PokerPoolContracts.GetPoolContracts(pools[1].Id).Single().Id);
                Assert.Equal(10.25m, uow.PoolCorrections.GetPoolCorrectionTotalAmount(pools[1].Id));
                Assert.Equal(12.5m, uow.PoolCorrections.GetPoolCorrectionTotalAmount(pools[1].Id, pools[0].Id));
            }
        }
    }
}
