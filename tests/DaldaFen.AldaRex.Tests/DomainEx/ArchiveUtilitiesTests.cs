/*
 * Exercises the archive helpers on three jobs: recognising and zipping a paired hand/summary set,
 * merging zipped text archives in hand-number order, and verifying a room's archive against a .dat
 * listing fetched over HTTP. Archives are written into a per-instance temp folder with entry names
 * and contents chosen by the test. A short-lived local HttpListener serves the .dat bytes for a
 * single request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    public class ArchiveUtilitiesTests
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets its own folder, created
        /// when the field initialises.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "hharchive-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Each dictionary entry becomes one archive entry holding that text; the archive is
        /// disposed before the path is returned, so readers see it complete.
        /// </summary>
        private string Zip(string name, Dictionary<string, string> entries)
        {
            var path = Path.Combine(_dir, name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var entry in entries)
                    using (var writer = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
                        writer.Write(entry.Value);
            return path;
        }

        [Fact]
        public void PokerStarsFilesAreZippedAndArchivesWithContiguousHandsAreMerged()
        {
            var files = new List<string> { HandHistoryImportTests.PsHands, HandHistoryImportTests.PsSummary };
            // Adding a file of another format means the set is no longer a recognised pair.
            Assert.True(PokerStarsArchiveMultiFileHandler.IsPokerStarsMultiFileArchiveFiles(files));
            Assert.False(PokerStarsArchiveMultiFileHandler.IsPokerStarsMultiFileArchiveFiles(files.Append(HandHistoryImportTests.IPokerSession).ToList()));
            var zip = new PokerStarsArchiveMultiFileHandler().Zip(files);
            using (var archive = ZipFile.OpenRead(zip))
                Assert.Equal(files.Select(Path.GetFileName).OrderBy(x => x), archive.Entries.Select(x => x.FullName).OrderBy(x => x));

            // The random id keeps these archive names unique.
            var id = Guid.NewGuid().ToString("N");
            var first = Zip($"a{id}.zip", new Dictionary<string, string> { ["a.txt"] = "Hand #1:\nfold\n\nHand #2:\ncall" });
            var second = Zip($"b{id}.zip", new Dictionary<string, string> { ["b.txt"] = "Hand #3:\nraise" });
            var gap = Zip($"c{id}.zip", new Dictionary<string, string> { ["c.txt"] = "Hand #5:\ncheck" });

            // Although they are passed in reverse order, the archives are expected to come out in
            // hand-number order.
            var merged = MergeArchiveHelper.Merge(new List<string> { second, first });

            // Only hand lines are expected: the blank line between hands 1 and 2 in the source
            // does not appear.
            Assert.Equal(new[] { "Hand #1:", "fold", "Hand #2:", "call", "Hand #3:", "raise" }, File.ReadAllLines(merged));
            // Hands 1–2 followed by hand 5 leave a gap, so Merge throws instead of joining them.
            Assert.Contains("not connected", Assert.Throws<Exception>(() => MergeArchiveHelper.Merge(new List<string> { first, gap })).Message);
        }

        [Fact]
        public async Task WinamaxArchiveIsComparedWithTheDatFileFromTheServer()
        {
            var hands = "20240301_Expresso(700000001)_real_holdem_no-limit.txt";
            var summary = "20240301_Expresso(700000001)_real_holdem_no-limit_summary.txt";
            var missing = "20240302_Expresso(700000002)_real_holdem_no-limit.txt";
            // The archive stores the hand file with an import_ prefix, and it must still be
            // matched with the .dat entry of the same name.
            var archive = Zip("wm.zip", new Dictionary<string, string> { ["import_" + hands] = "h", [summary] = "s" });
            // The .dat is itself a zip whose entry names carry an .enc suffix, and it lists one
            // hand file that the archive lacks.
            var dat = File.ReadAllBytes(Zip("wm.dat", new Dictionary<string, string> { [hands + ".enc"] = "h", [summary + ".enc"] = "s", [missing + ".enc"] = "m" }));

            // Binding port 0 lets the OS choose a free port, which is then released so
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                // The server answers exactly one request with the .dat bytes, then closes the
                // response.
                var serving = Task.Run(async () =>
                {
                    var context = await server.GetContextAsync();
                    await context.Response.OutputStream.WriteAsync(dat, 0, dat.Length);
                    context.Response.Close();
                });

                var (errors, summaryText) = await WinamaxArchiveHandler.VerifyArchiveAndDatFiles(archive, $"http://127.0.0.1:{port}/wm.dat");
                // Awaiting the serving task brings any server-side exception into the test.
                await serving;

                // The archive holds 1 hand file and 1 summary, the .dat 2 and 1; the missing hand
                // file is reported under its name without .enc.
                Assert.Contains("Archive files: hh 1, ts 1", summaryText);
                Assert.Contains(".Dat files: hh 2, ts 1", summaryText);
                Assert.Contains("hh archive doesn't contain:" + Environment.NewLine + missing, errors);
            }
        }
    }
}
