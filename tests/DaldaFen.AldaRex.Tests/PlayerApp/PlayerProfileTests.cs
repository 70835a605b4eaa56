/*
 * Integration tests for the player app's sign-in, session and logging view models, run against a
 * freshly created database and a locally started web API. For each test the constructor seeds one
 * player with an active screen name and a web user linked to it. It then starts the API on a free
 * port and points the app's shared AppSettings at it, and Dispose stops the server and releases
 * the unit of work. The three tests that don't exercise login itself sign in through SignIn first,
 * because the view models they drive read the signed-in session held in the PlayerProfile and
 * AppSettings singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Authorization;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels.Common;
using HandHistories.Objects.GameDescription;
using DaldaFen.AldaRex.Tests.Domain;
using Microsoft.AspNetCore.Builder;
using WebApi;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    /// <summary>Each test: a fresh database with one player, the stand-in web API on 127.0.0.1 port 0, and the app's settings pointing at it.</summary>
    [Collection("Db")]
    public class PlayerProfileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own fresh
        /// database; the Db collection keeps tests that share the database and singletons from
        /// running in parallel.
        /// </summary>
        private readonly UnitOfWork _uow = Db.Fresh();
        private readonly Player _player = new Player { Username = "hero" };
        private readonly WebApplication _server;

        public PlayerProfileTests()
        {
            _player.ScreenNames.Add(new ScreenName { Name = "HeroStars", PokerRoom = PokerRoomEnum.PokerStars, IsActive = true });
            _uow.Players.Add(_player);
            // Saved before the web user is added so that _player.Id is set when CrmUserId copies
            // it.
            _uow.Complete();
            _uow.WebUsers.Add(new WebUser { Username = "hero", Email = "hero@example.com", Password = "-", Salt = "-", Sex = "m", CrmUserId = _player.Id });
            _uow.Complete();
            // Port 0 lets the OS choose a free port; the StreamLogs arguments set which log
            // entries the server asks clients for, which the StreamLogger test depends on.
            _server = WebApiServer.Start("--urls=http://127.0.0.1:0", "--ApiUser:Username=hero", "--ApiUser:Password=pw",
                "--StreamLogs:LogTypes:0=1", "--StreamLogs:LogLevels:0=2");
            // Once started, Urls holds the bound address with its real port, so the app calls the
            // running server.
            AppSettings.Instance.ApiUrl = _server.Urls.First();
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
            _uow.Dispose();
        }

        /// <summary>
        /// Uses the credentials the constructor gave the API; a null Message counts as success and
        /// leaves the session in PlayerProfile.Instance and AppSettings.Instance for later view
        /// models.
        /// </summary>
        private static void SignIn()
        {
            LoginViewModel login = LoginViewModel.Create();
            login.Login("hero", "pw").Wait();
            Assert.Null(login.Message);
        }

        [Fact]
        public void SignsInThroughLoginViewModelAndLoadsProfile()
        {
            LoginViewModel login = LoginViewModel.Create();
            login.RememberMe = true;
            bool succeeded = false;
            // Records that the view model reported success; it returns a completed task because
            // the callback must return a Task.
            login.SuccessLogin = () => { succeeded = true; return Task.CompletedTask; };

            login.Login("hero", "pw").Wait();

            Assert.True(succeeded);
            Assert.Equal(_player.Id, PlayerProfile.Instance.UserCrmID);
            Assert.Equal("hero", PlayerProfile.Instance.UserName);
            Assert.Equal("HeroStars", Assert.Single(PlayerProfile.Instance.ScreenNames).Name);
            Assert.True(AppSettings.Instance.IsLogin);
            Assert.Equal("pw", AppSettings.Instance.Password);
        }

        [Fact]
        public void LoadsSessionTournamentsWithMissingDataNotice()
        {
            DateTime registered = DateTime.Today.AddDays(-5);
            // Registered five days ago, inside the -10 to +1 day window queried below; only the
            // buy-in currency is set.
            Tournament tournament = new Tournament { ScreenNameId = _player.ScreenNames.First().Id, Number = 7, DateTimeRegister = registered, TableSize = 3 };
            tournament.Buyin.Currency = CurrencyEnum.USD;
            _uow.Tournaments.Add(tournament);
            _uow.Complete();
            SignIn();
            HistoryTournamentsSource source = HistoryTournamentsSource.Create();
            // InitData runs before UpdatePeriod, which fills Tournaments and Messages for the
            // given range.
            source.InitData();

            source.UpdatePeriod(new DatesRange(DateTime.Today.AddDays(-10), DateTime.Today.AddDays(1)), CancellationToken.None).Wait();

            Assert.Equal(7, Assert.Single(source.Tournaments).Number);
            // Money known, chips not: only the hand histories are missing, for two days either side.
            Assert.Equal($"OnlyHH*{registered.AddDays(-2):dd MMM yyyy}*{registered.AddDays(2):dd MMM yyyy}*", Assert.Single(source.Messages).Text);
        }

        [Fact]
        public void StreamLoggerSendsTheEntriesTheServerAsksFor()
        {
            SignIn();
            StreamLogger logger = new StreamLogger();
            // Of these three entries, which differ by logger and level, only the info entry on the
            // base logger is expected to be stored under the server's StreamLogs settings.
            logger.Info("tick", AppGlobal.Loggers.LOGGER_NAME_BASE, "1.2.3");
            logger.Info("debug tick", AppGlobal.Loggers.LOGGER_NAME_DEBUG, "1.2.3");
            logger.Error("tock", AppGlobal.Loggers.LOGGER_NAME_BASE, "1.2.3");

            logger.ForceSreamLogs();

            // A new unit of work reads what the API saved, rather than anything tracked by _uow.
            using (UnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
            {
                HyperTrackerStreamLog log = Assert.Single(uow.HyperTrackerStreamLogs.GetAll());
                Assert.Equal("tick", log.ShortLogMessage);
                Assert.Equal(_player.Id, log.PlayerId);
            }
        }

        /// <summary>
        /// Tournament with just a buy-in, HyperEV and NetWon set; the buy-in is split into buyin
        /// minus 30 plus a rake of 30, so 450 becomes 420 + 30 and counts as 450 in BuyinsUSD.
        /// </summary>
        private class PoolTourn : TournamentBase
        {
            public PoolTourn(decimal buyin, decimal hyperEv, decimal netWon)
            {
                Buyin = Buyin.FromBuyinRake(buyin - 30, 30, Currency.USD);
                Summary.ReliableCalcSummary.HyperEV = hyperEv;
                Summary.ReliableCalcSummary.NetWon = netWon;
            }
        }

        [Fact]
        public void PoolProfitOfSessionTournamentsIsTheirShareOfThePool()
        {
            DateTime today = DateTime.Today;
            // Six 20-day pools inserted oldest first: pool i runs from today - 10 - 20i days to 1
            // ms before today + 10 - 20i, so pools abut without overlap, e.g. pool 1 ends just
            // before today - 10, where pool 0 begins.
            for (int i = 5; i >= 0; i--)
            {
                PoolPeriod pool = new PoolPeriod { Name = "pool " + i, PokerStarsBeginDate = today.AddDays(-10 - 20 * i), PokerStarsEndDate = today.AddDays(10 - 20 * i).AddMilliseconds(-1) };
                // Only the pool containing today gets results and settings, and the profit
                // assertions below use these numbers.
                if (i == 0)
                {
                    pool.Result.ReliableResults.EvWinnings = 10000;
                    pool.Result.ReliableResults.Profit = 9000;
                    pool.Result.ReliableResults.Buyin = 1500;
                    pool.Settings.NetWonAddOn = 300;
                    pool.Settings.Scam = 200;
                    pool.Settings.ExchangeRateEURUSD = 1.1;
                }
                _uow.PoolPeriods.Add(pool);
                _uow.Complete();
            }
            SignIn();
            // This list is static, so it stays set for later tests in the same process.
            DomainTournamentHelper.DomainTournamentDescriptions = new List<TournamentDescriptionDTO> { new TournamentDescriptionDTO { Reservation = PokerRoomReservationEnum.COM } };

            PoolProfitCalculatorViewModel calculator = PoolProfitCalculatorViewModel.Create(new List<TournamentBase> { new PoolTourn(450, 60, 30), new PoolTourn(450, 40, 10) }, false);

            // Pools were inserted oldest first but are expected newest first after Custom, so the
            // order comes from the view model, not insertion.
            Assert.Equal(new[] { "Custom", "pool 0", "pool 1", "pool 2", "pool 3", "pool 4", "pool 5" }, calculator.PoolPeriods);
            // pool 0 is the only pool whose dates contain today.
            Assert.Equal("pool 0", calculator.SelectedPeriod);
            Assert.Equal(2, calculator.TourneysCount);
            // HyperEV sums 60 + 40; the next line's 900 is 2 × 450.
            Assert.Equal(100, calculator.HyperEV);
            Assert.Equal(900, calculator.BuyinsUSD);
            // (100 + 900) / 10000 * (9000 + 1500 + 300 + 200) - 900
            Assert.Equal(200, calculator.Profit);
            // 160 matches the 200 profit less the tournaments' combined NetWon of 30 + 10.
            Assert.Equal(160, calculator.Transaction);

            // Shown in euro at the pool's rate.
            calculator.UseEuroCurrency = true;
            // Both sides are rounded to six places because 200 / 1.1 has no exact decimal form.
            Assert.Equal(Math.Round(200 / 1.1m, 6), Math.Round(calculator.Profit, 6));
        }
    }
}
