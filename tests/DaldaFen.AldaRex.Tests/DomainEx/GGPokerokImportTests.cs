/*
 * Runs the network import against a PokerSitesServer started in-process on a free local port,
 * which serves the test data folder and checks an API key. The shared Import helper seeds a
 * player, its screen name and a tournament description, then resolves the screen name and user
 * info through the facade. It then imports one two-day period and returns the numbers of the
 * tournaments saved. Tests reopen the database through a new context and check hands, money,
 * multiplier, chip results and hyper EV.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Running serially also matters here because DefaultBaseUrl below is static.
    /// </summary>
    [Collection("Db")]
    public class GGPokerokImportTests
    {
        /// <summary>The player's GG screen name and the description, then the PokerCraft import of 1-2 March 2024.</summary>
        private static (ScreenName, List<long>) Import(UnitOfWork uow, TournamentDescription description)
        {
            // Port 0 lets the server pick a free port; the using block keeps the server alive only
            // for the import.
            using (var server = PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", HandHistoryImportTests.Data(), "--PokerCraft:ApiKey", "gg-key"))
            {
                // DefaultBaseUrl is static, so any client created afterwards in the process points
                // at this server until it is changed.
                PokerCraftApiClient.DefaultBaseUrl = server.Urls.First();
                var player = new Player { Username = "gg-player" };
                // The screen name is attached to the player, so the lookup by player id below can
                // reach it.
                uow.ScreenNames.Add(new ScreenName { Name = "GgHero", PokerRoom = PokerRoomEnum.GGPoker, IsActive = true, Player = player });
                uow.TournDescriptions.Add(description);
                uow.Complete();
                // The key matches the one the server was started with.
                var facade = new GGPokerokImportFacade("gg-key", null);

                var (screenName, info) = facade.GetGGPokerokScrName(player.Id, uow);
                // Each call gets a new temp folder as its working folder; the period runs from 1
                // to 2 March.
                return (screenName, facade.ImportFromPokerCraft(screenName, info.User.BrandId, info.User.SiteId, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), Path.Combine(Path.GetTempPath(), "gg-" + Guid.NewGuid().ToString("N")), null, uow));
            }
        }

        [Fact]
        public void PokerCraftSessionsAndHandsOfThePeriodAreImported()
        {
            using (var uow = Db.Fresh())
            {
                var description = new TournamentDescription { Name = "Spin & Gold", TableSize = 3, StartingStackSize = 500, PokerRoom = PokerRoomEnum.GGPoker, PokerGame = PokerGameEnum.Holdem,
                    PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 5m, BuyinCurrency = CurrencyEnum.USD };
                description.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.35m, FirstTournNumber = 1 });

                var (screenName, numbers) = Import(uow, description);

                // Only one tournament falls inside the period.
                Assert.Equal(new[] { 4000000001L }, numbers);
                // The returned screen name carries the brand id from the server's user info.
                Assert.Equal("1", screenName.GGNetworkBrandId);
                var db = new UnitOfWork(new SchoolDBContext());
                Assert.Single(db.GGPokerokSessionRecords.GetRecords(screenName.Id, 0, long.MaxValue, false));
                var tourn = db.Tournaments.GetScreenNameTournaments(screenName.Id, false, new[] { 4000000001L }).Single();
                // Hands, money and multiplier come from the server's data, and the 5 buy-in from
                // the description.
                Assert.Equal((2, 10m, 2d, 5m), (tourn.Summary.Hands, tourn.Summary.MoneyNetWon, tourn.Multiplier.Value, tourn.Buyin.TotalValue));
                Assert.Equal(1000m, tourn.Summary.ChipNetWon);
            }
        }

        [Fact]
        public void GGTournamentOnAStackZeroDescriptionGetsItsHyperEv()
        {
            using (var uow = Crm.Fresh())
            {
                // A GG description leaves the starting stack at 0: the tournament's own (500) is taken.
                var description = Crm.SpinDescription(PokerRoomEnum.GGPoker);
                (description.StartingStackSize, description.BuyinTotalValue, description.MultipliersSetups.Single().BuyinRake) = (0, 5m, 0.35m);

                var (screenName, numbers) = Import(uow, description);

                var tourn = new UnitOfWork(new SchoolDBContext()).Tournaments.GetScreenNameTournaments(screenName.Id, false, numbers).Single();
                Assert.Equal(7.93m, Math.Round(tourn.Summary.HyperEvWon.Value, 2));
            }
        }
    }
}
