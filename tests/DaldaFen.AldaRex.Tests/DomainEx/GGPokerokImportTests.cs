using System;
using System.IO;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft;
using DaldaFen.AldaRex.Tests.Domain;
using PokerSites;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    [Collection("Db")]
    public class GGPokerokImportTests
    {
        [Fact]
        public void PokerCraftSessionsAndHandsOfThePeriodAreImported()
        {
            using (var uow = Db.Fresh())
            using (var server = PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", HandHistoryImportTests.Data(), "--PokerCraft:ApiKey", "gg-key"))
            {
                PokerCraftApiClient.DefaultBaseUrl = server.Urls.First();
                var player = new Player { Username = "gg-player" };
                uow.ScreenNames.Add(new ScreenName { Name = "GgHero", PokerRoom = PokerRoomEnum.GGPoker, IsActive = true, Player = player });
                var description = new TournamentDescription { Name = "Spin & Gold", TableSize = 3, StartingStackSize = 500, PokerRoom = PokerRoomEnum.GGPoker, PokerGame = PokerGameEnum.Holdem,
                    PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 5m, BuyinCurrency = CurrencyEnum.USD };
                description.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.35m, FirstTournNumber = 1 });
                uow.TournDescriptions.Add(description);
                uow.Complete();
                var facade = new GGPokerokImportFacade("gg-key", null);

                var (screenName, info) = facade.GetGGPokerokScrName(player.Id, uow);
                var numbers = facade.ImportFromPokerCraft(screenName, info.User.BrandId, info.User.SiteId, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), Path.Combine(Path.GetTempPath(), "gg-" + Guid.NewGuid().ToString("N")), null, uow);

                Assert.Equal(new[] { 4000000001L }, numbers);
                Assert.Equal("1", screenName.GGNetworkBrandId);
                var db = new UnitOfWork(new SchoolDBContext());
                Assert.Single(db.GGPokerokSessionRecords.GetRecords(screenName.Id, 0, long.MaxValue, false));
                var tourn = db.Tournaments.GetScreenNameTournaments(screenName.Id, false, new[] { 4000000001L }).Single();
                Assert.Equal((2, 10m, 2d, 5m), (tourn.Summary.Hands, tourn.Summary.MoneyNetWon, tourn.Multiplier.Value, tourn.Buyin.TotalValue));
                Assert.Equal(1000m, tourn.Summary.ChipNetWon);
            }
        }
    }
}
