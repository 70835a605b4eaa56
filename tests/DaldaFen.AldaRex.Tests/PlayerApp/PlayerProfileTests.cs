using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Authorization;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels.Common;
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
        private readonly UnitOfWork _uow = Db.Fresh();
        private readonly Player _player = new Player { Username = "hero" };
        private readonly WebApplication _server;

        public PlayerProfileTests()
        {
            _player.ScreenNames.Add(new ScreenName { Name = "HeroStars", PokerRoom = PokerRoomEnum.PokerStars, IsActive = true });
            _uow.Players.Add(_player);
            _uow.Complete();
            _uow.WebUsers.Add(new WebUser { Username = "hero", Email = "hero@example.com", Password = "-", Salt = "-", Sex = "m", CrmUserId = _player.Id });
            _uow.Complete();
            _server = WebApiServer.Start("--urls=http://127.0.0.1:0", "--ApiUser:Username=hero", "--ApiUser:Password=pw",
                "--StreamLogs:LogTypes:0=1", "--StreamLogs:LogLevels:0=2");
            AppSettings.Instance.ApiUrl = _server.Urls.First();
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
            _uow.Dispose();
        }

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
            Tournament tournament = new Tournament { ScreenNameId = _player.ScreenNames.First().Id, Number = 7, DateTimeRegister = registered, TableSize = 3 };
            tournament.Buyin.Currency = CurrencyEnum.USD;
            _uow.Tournaments.Add(tournament);
            _uow.Complete();
            SignIn();
            HistoryTournamentsSource source = HistoryTournamentsSource.Create();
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
            logger.Info("tick", AppGlobal.Loggers.LOGGER_NAME_BASE, "1.2.3");
            logger.Info("debug tick", AppGlobal.Loggers.LOGGER_NAME_DEBUG, "1.2.3");
            logger.Error("tock", AppGlobal.Loggers.LOGGER_NAME_BASE, "1.2.3");

            logger.ForceSreamLogs();

            using (UnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
            {
                HyperTrackerStreamLog log = Assert.Single(uow.HyperTrackerStreamLogs.GetAll());
                Assert.Equal("tick", log.ShortLogMessage);
                Assert.Equal(_player.Id, log.PlayerId);
            }
        }
    }
}
