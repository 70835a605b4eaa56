/*
 * Runs HsApiClient against the web API started in process, over a database seeded with the player
 * "hero", one PokerStars screen name and a linked web user. Client starts the server with the API
 * user's name and password on its command line plus each test's settings, and SignedIn then
 * authenticates; most tests call one group of client methods and check the answers or, through a
 * separate UnitOfWork, what the server stored. Some tests also start PokerSitesServer to serve
 * audit downloads or PokerCraft data. All tests share one database, so the Db collection keeps
 * them from running at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;
using DaldaFen.AldaRex.Tests.Audit;
using DaldaFen.AldaRex.Tests.Domain;
using DaldaFen.AldaRex.Tests.DomainEx;
using DaldaFen.AldaRex.WebAPI.Client;
using DaldaFen.AldaRex.WebAPI.Models.Banners;
using Microsoft.AspNetCore.Builder;
using PokerSites;
using WebApi;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Client
{
    /// <summary>Each test: a fresh database with one player, the stand-in web API on 127.0.0.1 port 0, and a client of it.</summary>
    [Collection("Db")]
    public class HsApiClientTests : IDisposable
    {
        /// <summary>
        /// Used to seed rows before a test starts the server; disposed only after the server has
        /// stopped.
        /// </summary>
        private readonly UnitOfWork _uow = Db.Fresh();
        private readonly Player _player = new Player { Username = "hero" };
        /// <summary>
        /// Assigned by Client; it stays null if a test fails before starting the server, which
        /// Dispose allows for.
        /// </summary>
        private WebApplication _server;

        public HsApiClientTests()
        {
            _player.ScreenNames.Add(new ScreenName { Name = "HeroStars", PokerRoom = PokerRoomEnum.PokerStars });
            _uow.Players.Add(_player);
            // Saved first because the web user below needs the player's Id, which this save
            // assigns, for CrmUserId.
            _uow.Complete();
            _uow.WebUsers.Add(new WebUser { Username = "hero", Email = "hero@example.com", Password = "-", Salt = "-", Sex = "m", CrmUserId = _player.Id });
            _uow.Complete();
        }

        public void Dispose()
        {
            // Waits for the server to stop before releasing the test's unit of work, since Dispose
            // cannot await.
            _server?.StopAsync().Wait();
            _uow.Dispose();
        }

        /// <summary>Starts the server over the test's database, settings given on its command line.</summary>
        private HsApiClient Client(params string[] settings)
        {
            // Port 0 lets the OS pick a free port, and Urls then reports the one bound. Test
            // settings follow the defaults, and on a command line the last value of a key wins, so
            // a repeated ApiUser:Username takes the test's value.
            _server = WebApiServer.Start(new[] { "--urls=http://127.0.0.1:0", "--ApiUser:Username=hero", "--ApiUser:Password=pw" }.Concat(settings).ToArray());
            return new HsApiClient(_server.Urls.First());
        }

        private HsApiClient SignedIn(params string[] settings)
        {
            HsApiClient client = Client(settings);
            // The name and password must match the ApiUser settings given to the server above.
            client.Authenticate("hero", "pw");
            return client;
        }

        [Fact]
        public void SignsInAndRefusesCallsBefore()
        {
            HsApiClient client = Client();
            // Before Authenticate the client refuses with a plain Exception; afterwards UserCrmID
            // equals the CrmUserId stored for the web user.
            Assert.Equal("API user is not authenticated.", Assert.Throws<Exception>(() => client.GetPlayer()).Message);
            client.Authenticate("hero", "pw");
            Assert.Equal(_player.Id, client.UserCrmID);
        }

        [Fact]
        public void SignsInOnANewDatabaseWithItsPoolPeriods()
        {
            // Overrides the API user to "newbie", a name with no web user in this database.
            HsApiClient client = Client("--ApiUser:Username=newbie");
            client.Authenticate("newbie", "pw");

            Assert.Empty(client.GetPlayerPoolContracts(0));
            PoolPeriodDTO current = client.GetPoolPeriod(0);
            // The period at offset 0 spans the present Eastern time, and the one at -5 begins
            // exactly five months before it; the contract lists stay empty.
            Assert.InRange(DateTime.UtcNow.UtcToEasternTime(), current.PokerStarsBeginDate, current.PokerStarsEndDate);
            Assert.Equal(current.PokerStarsBeginDate.AddMonths(-5), client.GetPoolPeriod(-5).PokerStarsBeginDate);
            Assert.Empty(client.GetPlayerPoolContracts(-6));
        }

        [Fact]
        public void ReadsPlayerAndWebUser()
        {
            HsApiClient client = SignedIn();
            Assert.Equal("HeroStars", Assert.Single(client.GetPlayer().ScreenNames).Name);
            Assert.Equal("hero@example.com", client.GetWebsiteUser().Email);
        }

        [Fact]
        public void ReadsPoolsContractsDescriptionsAndTournaments()
        {
            DateTime today = DateTime.Today;
            ScreenName stars = _player.ScreenNames.First();
            // previous ends one millisecond before current begins, so the periods meet without
            // overlapping; it is saved before current is added.
            PoolPeriod previous = new PoolPeriod { Name = "previous", PokerStarsBeginDate = today.AddDays(-30), PokerStarsEndDate = today.AddDays(-10).AddMilliseconds(-1) };
            PoolPeriod current = new PoolPeriod { Name = "current", PokerStarsBeginDate = today.AddDays(-10), PokerStarsEndDate = today.AddDays(10) };
            _uow.PoolPeriods.Add(previous);
            _uow.Complete();
            _uow.PoolPeriods.Add(current);
            TournamentDescription spin = new TournamentDescription { Name = "Spin 5", IsActive = true, TableSize = 3, PokerRoom = PokerRoomEnum.PokerStars, BuyinTotalValue = 5 };
            PokerPoolContract contract = new PokerPoolContract { UserId = _player.Id, Pool = current, CreationDate = today, BeginDate = today.AddDays(-10) };
            contract.Tournaments.Add(new ContractTournDescription { Description = spin, ScreenName = stars, CreationDate = today });
            _uow.PokerPoolContracts.Add(contract);
            // Tournament 1, registered a day ago, falls in the five-day window asked for below;
            // tournament 2, twenty days ago, does not.
            _uow.Tournaments.Add(new Tournament { ScreenNameId = stars.Id, Number = 1, DateTimeRegister = today.AddDays(-1), TableSize = 3 });
            _uow.Tournaments.Add(new Tournament { ScreenNameId = stars.Id, Number = 2, DateTimeRegister = today.AddDays(-20), TableSize = 3 });
            _uow.Complete();
            HsApiClient client = SignedIn();

            // Offsets count from now: 0 gives the period containing today, -1 the one before it.
            Assert.Equal(current.Id, client.GetPoolPeriod(0).Id);
            Assert.Equal(previous.Id, client.GetPoolPeriod(-1).Id);
            Assert.Single(Assert.Single(client.GetPlayerPoolContracts(current.Id)).Tournaments);
            Assert.Contains(client.GetTournDescriptions(), x => x.Name == "Spin 5");
            Assert.Equal(1, Assert.Single(client.GetPlayerTournaments(today.AddDays(-5), today)).Number);
        }

        [Fact]
        public void ReadsRoomDataAndVerificationRules()
        {
            // The :0 suffix sets the first entry of a list setting, which comes back as the first
            // PartyPoker mirror.
            HsApiClient client = SignedIn("--SiteData:PartyPoker:SiteMirrors:0=127.0.0.1");
            Assert.Equal("127.0.0.1", client.GetPartyPokerData().SiteMirrors.First());
            Assert.NotNull(client.GetWinamaxData().SiteMirrors);
            Assert.NotNull(client.GetIPokerData().IPAddresses);
            Assert.NotNull(client.GetPokerStarsData().SiteMirrors);
            // The server's rules must equal those PokerRoomVerificationRules.Get builds in the
            // test process.
            Assert.Equal(PokerRoomVerificationRules.Get().PokerStars.AuditHistoryRegexPatterns, client.GetPokerRoomVerificationRules().PokerStars.AuditHistoryRegexPatterns);
        }

        [Fact]
        public void UploadsTournamentsAndAuditRecords()
        {
            DateTime day = DateTime.Today.AddDays(-1);
            ScreenNameDTO stars = new ScreenNameDTO { Name = "HeroStars", PokerRoom = PokerRoomEnum.PokerStars };
            HsApiClient client = SignedIn();
            client.SendTournamentsList(new TournamentListDTO { Tournaments = new List<TournamentDTO> { new TournamentDTO
            {
                // A 5 buy-in split into 4.65 prize pool and 0.35 rake; both summaries are given,
                // empty.
                ScreenName = stars, Number = 42, DateTimeRegister = day, TableSize = 3, StartingStackSize = 500,
                Buyin = new BuyinDTO { RakeValue = 0.35m, PrizePoolValue = 4.65m }, Summary = new TournSummaryDTO { AllCalcSummary = new TournamentCalcSummaryDTO(), ReliableCalcSummary = new TournamentCalcSummaryDTO() },
                HandHistoryVerification = ImportDataSource.Client
            } } });
            // One Won record of 10 for tournament 42, inside the two-hour window it is sent with.
            client.SendAuditRecordsList(new AuditRecordMapListDTO { ScreenName = stars, FromDate = day, ToDate = day.AddHours(2), Records = new List<AuditRecordMapDTO>
            {
                new AuditRecordMapDTO { DateTime = day.AddHours(1), Action = "Tournament Won", Amount = 10, Number = 42, Game = "NL Hold'em", AccountCurrency = "USD" }
            } });
            // A period with no records is covered to its end.
            client.SendAuditRecordsList(new AuditRecordMapListDTO { ScreenName = stars, FromDate = day.AddHours(2), ToDate = day.AddHours(3), Records = new List<AuditRecordMapDTO>() });

            Assert.Equal(42, Assert.Single(client.GetPlayerTournaments(day.AddDays(-1), day.AddDays(1))).Number);
            // A new context reads what the server wrote, rather than entities the test's own unit
            // of work already holds.
            using (UnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
            {
                Assert.Equal(10, Assert.Single(uow.AuditRecords.GetAll()).Amount);
                // The empty second upload moves the latest covered end to day plus three hours.
                Assert.Equal(day.AddHours(3), uow.AuditDateRanges.GetScreenNameRanges(_player.ScreenNames.Single().Id).Max(x => x.EndDate));
            }
        }

        [Fact]
        public void AuditDownloadUrlBringsTheAuditIn()
        {
            string data = PokerStarsAuditDownloadTests.Data("HeroStars");
            // Data prepares a folder of audit files for HeroStars; the sites server is started
            // with the password the client passes along with the download URL, and is disposed
            // before the asserts.
            using (WebApplicationHolder sites = new WebApplicationHolder(PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", data, "--PokerStars:Password", "secret")))
                SignedIn().SendAuditDownloadUrl(sites.Url + "/audit/HeroStars", "secret");

            using (UnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
            {
                // Two records, -3 and 6 in time order, and a single successful import log naming
                // HeroStars.
                Assert.Equal(new[] { -3m, 6m }, uow.AuditRecords.GetAll().OrderBy(x => x.DateTime).Select(x => x.Amount));
                DataImportLog log = Assert.Single(uow.DataImportLogs.GetAll());
                Assert.Equal((DataImportStatusEnum.Success, "HeroStars"), (log.DataImportStatus, log.ScreenName));
            }
        }

        [Fact]
        public void CreatesScreenNameAndChangesItsReservation()
        {
            HsApiClient client = SignedIn();
            // Created with the FR reservation, then changed to ES; reading the player back must
            // show ES.
            int id = client.CreateScreenName(PokerRoomEnum.Winamax, PokerRoomReservationEnum.FR, "HeroWina", true);
            client.ChangeScreenNameReservation(id, PokerRoomReservationEnum.ES);

            ScreenNameDTO created = Assert.Single(client.GetPlayer().ScreenNames, x => x.Id == id);
            Assert.Equal("HeroWina", created.Name);
            Assert.Equal(PokerRoomReservationEnum.ES, created.PokerRoomReservation);
        }

        [Fact]
        public void UploadsGGPokerokFromPokerCraft()
        {
            // The GGPoker screen name and the Spin & Gold description with its multiplier setup
            // are saved before the web API starts.
            _uow.ScreenNames.Add(new ScreenName { Name = "GgHero", PokerRoom = PokerRoomEnum.GGPoker, IsActive = true, PlayerId = _player.Id });
            TournamentDescription spin = new TournamentDescription { Name = "Spin & Gold", TableSize = 3, StartingStackSize = 500, PokerRoom = PokerRoomEnum.GGPoker, PokerGame = PokerGameEnum.Holdem,
                PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 5m, BuyinCurrency = CurrencyEnum.USD };
            spin.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.35m, FirstTournNumber = 1 });
            _uow.TournDescriptions.Add(spin);
            _uow.Complete();
            using (WebApplication sites = PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", HandHistoryImportTests.Data(), "--PokerCraft:ApiKey", "gg-key"))
            {
                // Points the web API's PokerCraft requests at the local sites server.
                HsApiClient client = SignedIn("--GGPokerok:PokerCraftUrl=" + sites.Urls.First());

                UploadGGPokerokResultDTO result = client.UploadGGPokerok(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), "gg-key");
                Assert.Equal(4000000001L, Assert.Single(result.Tournaments).Number);
                // A key other than gg-key is refused with 401, which reaches the client as an
                // Exception whose message starts with this text.
                Assert.StartsWith("API: PokerCraft request api/player/info failed: 401",
                    Assert.Throws<Exception>(() => client.UploadGGPokerok(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), "wrong-key")).Message);
            }
        }

        [Fact]
        public void SendsActionAndStreamLogs()
        {
            // List settings by index: types [1] and levels [2], which come back as BaseLogger and
            // Information.
            HsApiClient client = SignedIn("--StreamLogs:LogTypes:0=1", "--StreamLogs:LogLevels:0=2");
            client.SendActionLog(new LogDTO { PlayerId = _player.Id, DateTime = DateTime.Now, LogType = TrackerLogTypeEnum.ApplicationStartup, LogDescription = "started" });
            CanSendStreamLogsDTO can = client.CanSendStreamLogs();
            Assert.Equal(new[] { StreamLogType.BaseLogger }, can.LogTypes);
            Assert.Equal(new[] { StreamLogLevel.Information }, can.LogLevels);
            // SendStreamLogs answers 1 for the single log sent.
            Assert.Equal(1, client.SendStreamLogs(new StreamLogListDTO { Logs = new List<StreamLogDTO>
            {
                new StreamLogDTO { PlayerId = _player.Id, CreatedAt = DateTime.Now, LogType = StreamLogType.BaseLogger, LogLevel = StreamLogLevel.Information, ShortLogMessage = "tick" }
            } }));

            using (UnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
            {
                Assert.Equal("started", Assert.Single(uow.HyperTrackerLogs.GetAll()).LogDescription);
                Assert.Equal("tick", Assert.Single(uow.HyperTrackerStreamLogs.GetAll()).ShortLogMessage);
            }
        }

        [Fact]
        public async Task SendLogsStoresTheArchiveInTheDataServiceFolder()
        {
            string folder = AuditFiles.NewFolder();
            // No sign-in here; the server's upload folder is a new empty one, so the only file
            // found in it is the one sent.
            Client("--LogUpload:DirectoryPath=" + folder);
            // WebClient takes the service URL from the shared AppSettings, which can only point at
            // this server once it has started and its port is known.
            AppSettings.Instance.DataServiceUrl = _server.Urls.First() + "/HyperTrackerServiceData.svc";
            byte[] archive = new byte[200000];
            // 200000 bytes from a Random seeded with 1 give the same archive on every run; it
            // travels as Base64 and must arrive byte for byte.
            new Random(1).NextBytes(archive);

            await new WebClient(false).SendLogFiles(Convert.ToBase64String(archive), "hero");

            string file = Assert.Single(Directory.GetFiles(folder));
            // The stored file name begins with the user name and an underscore.
            Assert.StartsWith("hero_", Path.GetFileName(file));
            Assert.Equal(archive, File.ReadAllBytes(file));

            // The proxy helper signs its channel with the stored credentials, then calls.
            WCFProxyHelper.Using<IHyperTrackerServiceData>(p => p.UploadFile(new RemoteFileInfo("hero_proxy.zip", 3, new MemoryStream(new byte[] { 1, 2, 3 }))), SimpleCredentialProvider.GetInstance());
            // The proxy upload is stored under the name it gives, holding its three bytes.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "hero_proxy.zip")));
        }

        [Fact]
        public void ReadsAdvertStateAndBanners()
        {
            // Shown in two places by flag, with two banners of different sizes.
            AdvCampaign campaign = new AdvCampaign { Name = "promo", Url = "http://127.0.0.1/promo", IsEnabled = true, Type = CampaignType.Normal,
                WhereToShow = BannerPlace.HT_Session | BannerPlace.HT_Settings, StartDate = DateTime.Now.AddDays(-1), TimeStamp = DateTime.Today };
            campaign.Banners.Add(new AdvBanner { Size = SizeOfBanner.Horizontal_Small, Image = new byte[] { 1, 2, 3 } });
            campaign.Banners.Add(new AdvBanner { Size = SizeOfBanner.Horizontal_Large, Image = new byte[] { 4 } });
            _uow.AdvCampaigns.Add(campaign);
            _uow.Complete();
            HsApiClient client = SignedIn();

            // One campaign in the advert state; only the small banner matches the place and size
            // asked for, and a place missing from WhereToShow gives none.
            Assert.Equal(1, client.GetAdvState().Count);
            AdvBannerModel banner = Assert.Single(client.GetAdvBanners(BannerPlace.HT_Session, SizeOfBanner.Horizontal_Small));
            Assert.Equal(new byte[] { 1, 2, 3 }, banner.Image);
            Assert.Equal("http://127.0.0.1/promo", banner.Url);
            Assert.Empty(client.GetAdvBanners(BannerPlace.HT_Verification, SizeOfBanner.Horizontal_Small));
        }
    }
}
