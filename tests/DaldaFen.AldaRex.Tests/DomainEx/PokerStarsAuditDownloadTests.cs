/*
 * Checks the audit download end to end against a local PokerSitesServer. A temporary data folder
 * holds one CSV transaction history for a screen name. The server is started on that folder with a
 * password, and the audit is downloaded through PokerStarsAuditHistoryDownloadFacade and parsed
 * back with AuditHistoryHelper. The same URL fetched with a different password is expected to end
 * in a SharpCompress CryptographicException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.Tools.Download;
using PokerSites;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    public class PokerStarsAuditDownloadTests
    {
        /// <summary>A poker sites data folder holding the screen name's PokerStars audit: a $3 spin registered and won for 6.</summary>
        internal static string Data(string screenName)
        {
            // A fresh GUID-named folder under the temp path keeps repeated or parallel runs from
            // reading each other's files.
            var data = Path.Combine(Path.GetTempPath(), "ps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(data, "PokerStars"));
            // The two records share one tournament number, with amounts of -3.00 for the
            // registration and 6.00 for the win.
            File.WriteAllLines(Path.Combine(data, "PokerStars", screenName + ".csv"), new[]
            {
                "Transaction History for " + screenName,
                "Date/Time,Action,Table Name / Player / Tournament #,Game,Account Currency,Amount,Accrued StarsCoin,T Money,Total Accrued StarsCoin After this Transaction",
                "2019/01/05 10:00 PM,Tournament Registration,2512345678 $3 Spin & Go,NL Hold'em,USD,-3.00,0.45,0.00,100.45",
                "2019/01/06 09:00 AM,Tournament Won,2512345678,NL Hold'em,USD,6.00,0.00,0.00,100.45"
            });
            return data;
        }

        [Fact]
        public async Task DownloadedAuditIsReadByAuditHistoryHelper()
        {
            var data = Data("hero");
            // Port 0 lets the system pick any free port, so the real address is read back from
            // server.Urls. The password given here is the one the download must send.
            var server = PokerSitesServer.Start("--urls", "http://127.0.0.1:0", "--DataFolder", data, "--PokerStars:Password", "secret");
            try
            {
                var url = server.Urls.First() + "/audit/hero";
                var folder = Directory.CreateDirectory(Path.Combine(data, "download")).FullName;
                var path = await new PokerStarsAuditHistoryDownloadFacade().DownloadAsync(url, "secret", folder, "ht", CancellationToken.None);
                var result = AuditHistoryHelper.ParseFile(path);

                Assert.Equal("hero", result.ScreenName);
                // The "0.##" format drops trailing zeros, so -3.00 prints as "-3" and 6.00 prints
                // as "6".
                Assert.Equal(new[] { "Tournament Registration 2512345678 -3", "Tournament Won 2512345678 6" }, result.Records.Select(r => $"{r.Action} {r.Number} {r.Amount:0.##}"));
                var wrong = Directory.CreateDirectory(Path.Combine(data, "wrong")).FullName;
                await Assert.ThrowsAsync<SharpCompress.Common.CryptographicException>(() => new PokerStarsAuditHistoryDownloadFacade().DownloadAsync(url, "wrong", wrong, "ht", CancellationToken.None));
            }
            finally
            {
                // The server is disposed in finally so it stops even when an assertion above
                // fails. The wait blocks until the shutdown has finished.
                server.DisposeAsync().AsTask().Wait();
            }
        }
    }
}
