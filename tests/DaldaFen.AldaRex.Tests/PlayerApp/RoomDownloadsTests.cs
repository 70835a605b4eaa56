/*
 * Tests that download a poker room's audit history for a period from a local server holding
 * prepared room data, then check the resulting records. The first test seeds a player and a linked
 * web user, and starts the web API with the room's mirror set to that server. It then logs in,
 * downloads and sends through the audit sender, and reads the records stored in the database. The
 * second drives the audit view model against a CSV file served from a new folder. Both also check
 * how a wrong password is reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using PartyPoker = DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.Tests.Audit;
using DaldaFen.AldaRex.Tests.Domain;
using WebApi;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    /// <summary>
    /// Runs in the Db collection so it never overlaps other tests that use the database or the
    /// shared AppSettings and PlayerProfile singletons.
    /// </summary>
    [Collection("Db")]
    public class RoomDownloadsTests
    {
        [Fact]
        public async Task PartyPokerAuditOfThePeriodIsSentToTheCrmWithItsRakeback()
        {
            using (var uow = Db.Fresh())
            using (var sites = RoomWebClientsTests.Server(RoomWebClientsTests.PartyPokerData()))
            {
                var player = new Player { Username = "hero" };
                player.ScreenNames.Add(new ScreenName { Name = "Hero", PokerRoom = PokerRoomEnum.PartyPoker, IsActive = true });
                uow.Players.Add(player);
                // Saved first so player.Id exists before the web user links to it.
                uow.Complete();
                uow.WebUsers.Add(new WebUser { Username = "hero", Email = "hero@example.com", Password = "-", Salt = "-", Sex = "m", CrmUserId = player.Id });
                uow.Complete();
                // The CRM names the room's mirror; the sender takes it into the settings the service reads.
                var api = WebApiServer.Start("--urls=http://127.0.0.1:0", "--ApiUser:Username=hero", "--ApiUser:Password=pw", "--SiteData:PartyPoker:SiteMirrors:0=" + sites.Url);
                // The finally block stops the API even when an assertion fails, since the using
                // blocks cover only the database and the site server.
                try
                {
                    AppSettings.Instance.ApiUrl = api.Urls.First();
                    PlayerProfile.Instance.Login("hero", "pw");
                    var sender = new TempPartyPokerAuditHistorySender(AppGlobal.Loggers.BaseLogger, PlayerProfile.Instance.ScreenNames.Single());
                    // The lambda reads the mirror URL each time it is called, so it sees the value
                    // placed in settings after this line.
                    var service = new PartyPoker.PartyPokerWebService(() => AppSettings.Instance.PartyPokerMirrorUrl);

                    await sender.Download(service, "player", "secret", new DateTime(2016, 3, 1), new DateTime(2016, 3, 31), CancellationToken.None);
                    await sender.Send();
                    // The records are cleared by the send; the hand-history totals still get their rakeback.
                    Assert.Equal(1.5m, TempPartyPokerAuditHistorySender.CalculateRakeBack());

                    // A new unit of work reads the stored records, and ordering by DateTime fixes
                    // the expected sequence; the cashback's number prints empty, hence the double
                    // space, and the 0.## format drops trailing zeros.
                    var saved = new UnitOfWork(new SchoolDBContext()).AuditRecords.GetAll().OrderBy(x => x.DateTime).ToList();
                    Assert.Equal(new[] { "(PartyPoker) Tournament Registration 987654 -10", "(PartyPoker) Tournament Won 987654 30", "(PartyPoker) Weekly Cashback  1.5" },
                        saved.Select(x => $"{x.ActionDescription.Name} {x.Number} {x.Amount:0.##}"));
                    // The same download with a wrong password fails with the service's
                    // authorization exception.
                    await Assert.ThrowsAsync<PartyPoker.AuthorizationException>(() => sender.Download(service, "player", "wrong", new DateTime(2016, 3, 1), new DateTime(2016, 3, 31), CancellationToken.None));
                }
                finally
                {
                    api.StopAsync().Wait();
                }
            }
        }

        [Fact]
        public void WinamaxAuditOfThePeriodThroughTheViewModel()
        {
            // A new folder, served by the site server below, holding the room's CSV of two
            // tournaments.
            var folder = AuditFiles.NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "Winamax"));
            File.WriteAllLines(Path.Combine(folder, "Winamax", "Cash.csv"), new[] { "Tournament ID;Tournament Name;Buy-In;Start Date;End Date;Winnings",
                "123;Expresso;5;01/09/2017 14:05;01/09/2017 14:12;10", "124;Expresso;5;02/09/2017 10:00;02/09/2017 10:09;0" });

            using (var sites = RoomWebClientsTests.Server(folder))
            {
                AppSettings.Instance.WinamaxApiUrl = sites.Url;
                var viewModel = WinamaxAuditHistoryViewModel.Create();
                viewModel.Password = "secret";
                viewModel.Pincode = 1234;
                // This call is not awaited; SpinUntil polls IsBusy for up to 10 seconds and
                // returns false on timeout, which fails the assert.
                viewModel.GetAuditHistoryAsync();
                Assert.True(SpinWait.SpinUntil(() => !viewModel.IsBusy, 10000));

                Assert.Equal(new[] { "(Winamax) Tournament Registration 123 -5", "(Winamax) Tournament Complete 123 0", "(Winamax) Tournament Won 123 15" },
                    viewModel.AuditHistory.Select(r => $"{r.Action} {r.Number} {r.Amount:0.##}"));
                viewModel.Password = "wrong";
                viewModel.GetAuditHistoryAsync();
                // Errors is awaited first, so the check depends on the failed run having reported
                // and not only on IsBusy being clear.
                Assert.True(SpinWait.SpinUntil(() => viewModel.Errors.Count > 0, 10000));
                Assert.True(SpinWait.SpinUntil(() => !viewModel.IsBusy, 10000));
                // The single error wraps the HTTP failure, and its inner message carries the 401
                // status.
                Assert.Contains("401", viewModel.Errors.Single().InnerException.Message);
            }
        }
    }
}
