using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.Audit.Common;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using Newtonsoft.Json;
using PokerSites;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Audit
{
    // The PartyPoker text creator keeps the hand in static fields: no two conversions at once.
    [Collection("Db")]
    public class RoomWebClientsTests
    {
        /// <summary>Hero shoves from the button in the $10 Sit &amp; Go the site calls SNG987654 (number only in the table name).</summary>
        private static PartyPokerWebHandHistory Hand()
        {
            // Only WIN_HIGH events get pot 0; every other event has no pot id.
            Events E(string type, int? seat = null, decimal? amount = null, string card = null) => new Events { EventType = type, Seat = seat, Amount = amount, Card = card, PotId = type == "WIN_HIGH" ? 0 : null };
            // HHTourneyInfo is left empty, unlike in the converter tests, so the expected
            // tournament number cannot come from a tourney id.
            return new PartyPokerWebHandHistory
            {
                HHTourneyInfo = new HHTourneyInfo(), TableName = "Sit & Go Hero (987654) #1", RoundReference = new RoundReference { RoundNumber = 555 },
                Time = new Time { Start = 1457158800000 }, Tournament = new Tournament { Ref = "SNG987654" }, Game = new Game { Type = "TEXAS_HOLDEM", Limit = "NO_LIMIT" },
                AnteInfo = new AnteInfo { SmallBlind = 1000, BigBlind = 2000 }, MonetaryUnit = new MonetaryUnit { Currency = "USD" }, MaxPlayers = 3, TableSpeedType = "TURBO", Buyin = "$10",
                PotsList = new PotsList { Pots = new[] { new Pots { Id = 0, Amount = 101000, PotType = "MAIN_POT" } } },
                RoundPlayersList = new RoundPlayersList { RoundPlayers = new[]
                {
                    new RoundPlayers { Nickname = "Hero", Seat = 0, StartMoney = 50000, PlayerHoleCards = new[] { "AS", "AD" } },
                    new RoundPlayers { Nickname = "Villain1", Seat = 1, StartMoney = 50000 },
                    new RoundPlayers { Nickname = "Villain2", Seat = 2, StartMoney = 50000, PlayerHoleCards = new[] { "KH", "KS" } }
                } },
                RoundEventsList = new RoundEventsList { EventsList = new EventsList { Events = new[]
                {
                    E("POSTING_BLINDS"), E("POST_SMALL_BLIND", 1, 1000), E("POST_BIG_BLIND", 2, 2000), E("DEALING_HOLE_CARDS"), E("ALL_IN_RAISE", 0, 50000), E("FOLD", 1), E("ALL_IN_CALL", 2, 48000),
                    E("DEALING_FLOP"), E("COMMUNITY_CARD", card: "AH"), E("COMMUNITY_CARD", card: "KD"), E("COMMUNITY_CARD", card: "2C"), E("DEALING_TURN"), E("COMMUNITY_CARD", card: "7S"),
                    E("DEALING_RIVER"), E("COMMUNITY_CARD", card: "9H"), E("SHOWDOWN"), E("PLAYER_SHOW_CARDS", 0), E("PLAYER_SHOW_CARDS", 2), E("WIN_HIGH", 0, 101000)
                } } }
            };
        }

        /// <summary>The stand-in rooms on 127.0.0.1 port 0, with the accounts the tests sign in with.</summary>
        internal static WebApplicationHolder Server(string folder) => new WebApplicationHolder(PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", folder,
            "--PartyPoker:UserName", "player", "--PartyPoker:Password", "secret", "--PartyPoker:ScreenName", "Hero",
            "--Winamax:Email", "player@mail.example", "--Winamax:Password", "secret", "--Winamax:BirthDate", "1990-11-09", "--Winamax:Pincode", "1234"));

        /// <summary>The account audit of March 2016 (a $10 Sit &amp; Go, a weekly cashback) and one April row; the hand of the game.</summary>
        internal static string PartyPokerData()
        {
            var folder = AuditFiles.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "PartyPoker", "hands"));
            // The hand file is named after the hand's round number, 555.
            File.WriteAllText(Path.Combine(folder, "PartyPoker", "hands", "555.json"), JsonConvert.SerializeObject(Hand()));
            // The two tournament rows share Ref SNG987654 with the hand's Tournament.Ref, the
            // cashback rows have no Ref, and the last row falls after the range the test asks for.
            File.WriteAllText(Path.Combine(folder, "PartyPoker", "audits.json"), @"[
                { Date: '2016-03-05T01:15:00', Transaction: 'Tournament Registration', Description: '$10 Sit & Go 3-Handed', Ref: 'SNG987654', Amount: -10, Currency: 'USD' },
                { Date: '2016-03-05T01:40:00', Transaction: 'Tournament Won', Description: '$10 Sit & Go 3-Handed', Ref: 'SNG987654', Amount: 30, Currency: 'USD' },
                { Date: '2016-03-07T00:00:00', Transaction: 'Weekly Cashback', Amount: 1.5, Currency: 'USD' },
                { Date: '2016-04-02T00:00:00', Transaction: 'Weekly Cashback', Amount: 2, Currency: 'USD' } ]");
            return folder;
        }

        [Fact]
        public async Task PartyPokerWebAuditWithTournNumbers_NumbersFromTheHandsOfTheGame()
        {
            var folder = PartyPokerData();
            // Disposing the holder waits for the server to shut down before the test ends.
            using (var server = Server(folder))
            {
                // The address comes through a delegate because the server was started on port 0,
                // so its real port is known only from the running app.
                var service = new PartyPokerWebService(() => server.Url);
                // These match the user name and password the server was started with.
                service.Authorize("player", "secret");
                var audit = await service.GetWebAuditHistoryWithTournNumbersAsync(new DatesRange(new DateTime(2016, 3, 1), new DateTime(2016, 3, 31)), CancellationToken.None);

                // Three rows come back, in order: the row after the range is left out, and the
                // cashback row has no tournament number, so its line ends in a space.
                Assert.Equal(new[] { "Tournament Registration -10 987654", "Tournament Won 30 987654", "Weekly Cashback 1.5 " }, audit.Select(x => $"{x.Transaction} {x.Amount:0.##} {x.TournamentNumber}"));
                // Signing in again with a wrong password makes the next audit call fail with
                // AuthorizationException.
                service.Authorize("player", "wrong");
                await Assert.ThrowsAsync<AuthorizationException>(() => service.GetWebAuditHistoryAsync(new DatesRange(new DateTime(2016, 3, 1), new DateTime(2016, 3, 31)), CancellationToken.None));
            }
        }
    }

    /// <summary>The stand-in server of the rooms, stopped when disposed.</summary>
    sealed class WebApplicationHolder : IDisposable
    {
        private readonly Microsoft.AspNetCore.Builder.WebApplication _app;
        public WebApplicationHolder(Microsoft.AspNetCore.Builder.WebApplication app) { _app = app; }
        /// <summary>
        /// This is the first address the app reports; with port 0 in the start arguments, the real
        /// port shows up here.
        /// </summary>
        public string Url => _app.Urls.First();
        /// <summary>
        /// This blocks until the app is disposed, so the server is down when the using block ends.
        /// </summary>
        public void Dispose() => _app.DisposeAsync().AsTask().Wait();
    }
}
