/*
 * Imports real hand-history files of several formats through DataImportFacade.HandHistoryFile into
 * a fresh database and checks the tournament each import saves. It also covers the player-app
 * path, which parses without the database filter or with no database at all. Files are copied or
 * zipped into a per-test in folder, and imports move them to ok or err. The data folder is located
 * relative to this source file and shared with the other import test classes. Each database test
 * registers its screen name and a matching description and commits before importing, then reads
 * results through a new context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.Tests.Domain;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    [Collection("Db")]
    public class HandHistoryImportTests
    {
        /// <summary>
        /// CallerFilePath supplies this source file's compile-time path, so the data folder is
        /// resolved from the source tree rather than the working directory.
        /// </summary>
        internal static string Data([CallerFilePath] string source = null) => Path.Combine(Path.GetDirectoryName(source), "..", "Data", "DomainEx");
        /// <summary>
        /// These paths are also used by the archive and network-import tests.
        /// </summary>
        internal static readonly string PsHands = Path.Combine(Data(), "PokerStars", "HH20240301 T3456789012 No Limit Holdem.txt");
        internal static readonly string PsSummary = Path.Combine(Data(), "PokerStars", "TS20240301 T3456789012 No Limit Holdem.txt");
        internal static readonly string IPokerSession = Path.Combine(Data(), "IPoker", "Twister 550001.xml");
        internal static readonly string WmHands = Path.Combine(Data(), "Winamax", "20240301_Expresso(700000001)_real_holdem_no-limit.txt");
        internal static readonly string WmSummary = Path.Combine(Data(), "Winamax", "20240301_Expresso(700000001)_real_holdem_no-limit_summary.txt");

        /// <summary>
        /// The folder is only created when Copy or Zip first runs, one per test instance.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "hhimport-" + Guid.NewGuid().ToString("N"));

        /// <summary>A player with one screen name in the room and the 3-max description the hands match.</summary>
        private static void Register(UnitOfWork uow, string name, PokerRoomEnum room, CurrencyEnum currency, decimal total, decimal rake)
        {
            // The username combines name and room, keeping a distinct player per room when one
            // name is registered in several rooms.
            uow.ScreenNames.Add(new ScreenName { Name = name, PokerRoom = room, Player = new Player { Username = name + "-" + room } });
            var description = new TournamentDescription { Name = "Spin 3-max", TableSize = 3, StartingStackSize = 500, PokerRoom = room, PokerGame = PokerGameEnum.Holdem,
                PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = total, BuyinCurrency = currency };
            // The setup applies from tournament number 1, below every number in the data.
            description.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = rake, FirstTournNumber = 1 });
            uow.TournDescriptions.Add(description);
            uow.Complete();
        }

        private string Copy(string file, string name = null)
        {
            Directory.CreateDirectory(Path.Combine(_dir, "in"));
            // The optional name lets one source file be imported twice under different names.
            var path = Path.Combine(_dir, "in", name ?? Path.GetFileName(file));
            File.Copy(file, path);
            return path;
        }

        private string Zip(string name, params string[] files)
        {
            Directory.CreateDirectory(Path.Combine(_dir, "in"));
            var path = Path.Combine(_dir, "in", name);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var file in files)
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            return path;
        }

        private DataImportLog Import(string file)
        {
            // Runs a CRM-app import with no cancellation; files land in ok or err under the test
            // folder.
            return new DataImportFacade().HandHistoryFile(file, Path.Combine(_dir, "ok"), Path.Combine(_dir, "err"), DataImportSourceEnum.CRMApp, null, SaveTournamentMode.None, CancellationToken.None);
        }

        private static Tournament Saved(UnitOfWork uow, string name, PokerRoomEnum room, long number)
        {
            // Screen names are looked up per room, since the same name exists in several rooms.
            var screenName = uow.ScreenNames.FindScreenName(name, room);
            return uow.Tournaments.GetScreenNameTournaments(screenName.Id, false, new[] { number }).Single();
        }

        [Fact]
        public void PokerStarsTextFileIsImportedForItsScreenNameAndAnotherPlayersFileIsRejected()
        {
            using (var uow = Db.Fresh())
            {
                Register(uow, "Hero", PokerRoomEnum.PokerStars, CurrencyEnum.USD, 5m, 0.20m);
                var file = Copy(PsHands, "hands.txt");
                // Appending the summary puts the hands and the summary into one text file.
                File.AppendAllText(file, File.ReadAllText(PsSummary));

                var log = Import(file);

                Assert.True(log.DataImportStatus == DataImportStatusEnum.Success, log.Details + log.Errors);
                Assert.Equal("Hero", log.ScreenName);
                // The file is moved, not copied: it appears under ok and is gone from the in
                // folder.
                Assert.Single(Directory.GetFiles(Path.Combine(_dir, "ok"), "hands*", SearchOption.AllDirectories));
                Assert.False(File.Exists(file));
                var tourn = Saved(new UnitOfWork(new SchoolDBContext()), "Hero", PokerRoomEnum.PokerStars, 3456789012);
                Assert.Equal(4, tourn.Summary.Hands);
                Assert.Equal(20m, tourn.Summary.MoneyNetWon);
                Assert.Equal(5m, tourn.Buyin.TotalValue);
                Assert.Equal(1000m, tourn.Summary.ChipNetWon);
                Assert.NotEqual(tourn.Summary.ChipNetWon, tourn.Summary.ChipEvWon);
                Assert.True(tourn.IsComplete);
                // Exactly one log row is expected for this file name.
                Assert.Single(new UnitOfWork(new SchoolDBContext()).DataImportLogs.GetAll(), x => x.FileName == "hands.txt");

                var other = Copy(PsHands, "other.txt");
                // Renaming the hero gives a file whose player has no registered screen name.
                File.WriteAllText(other, File.ReadAllText(other).Replace("Hero", "Stranger"));
                var otherLog = Import(other);
                // Such a file is refused, its log names the unknown player, and the file goes to
                // err.
                Assert.Equal(DataImportStatusEnum.Error, otherLog.DataImportStatus);
                Assert.Contains("Stranger", otherLog.Details);
                Assert.Single(Directory.GetFiles(Path.Combine(_dir, "err"), "*", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void HeadsUpHandsMatchTheirHeadsUpDescription()
        {
            using (var uow = Crm.Fresh())
            {
                Crm.Hero(uow, "Hero");
                // The hands are expected to match this description's table size of 2 and stack of
                // 750.
                var description = new TournamentDescription { Name = "HU Hyper 2-max", TableSize = 2, StartingStackSize = 750, PokerRoom = PokerRoomEnum.PokerStars, PokerGame = PokerGameEnum.Holdem,
                    PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.HeadsUp, BuyinTotalValue = 10m, BuyinCurrency = CurrencyEnum.USD };
                description.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.40m, FirstTournNumber = 1 });
                uow.TournDescriptions.Add(description);
                uow.Complete();

                var log = Import(Copy(Path.Combine(Data(), "PokerStars", "HH20240302 T3456789099 No Limit Holdem.txt")));

                Assert.True(log.DataImportStatus == DataImportStatusEnum.Success, log.Details + log.Errors);
                var tourn = Saved(new UnitOfWork(new SchoolDBContext()), "Hero", PokerRoomEnum.PokerStars, 3456789099);
                // A net of 750 equals the opponent's whole starting stack.
                Assert.Equal((TournamentFlagEnum.HeadsUp, TournamentSpeedEnum.SuperTurbo, 2, 750m), (tourn.Flags, tourn.Speed, tourn.Summary.Hands, tourn.Summary.ChipNetWon));
            }
        }

        [Fact]
        public void IPokerXmlAndPokerStarsAndWinamaxArchivesAreImported()
        {
            using (var uow = Db.Fresh())
            {
                // The same name in three rooms gives three screen names, each with its own
                // description and currency.
                Register(uow, "Hero", PokerRoomEnum.IPoker, CurrencyEnum.USD, 5m, 0.35m);
                Register(uow, "Hero", PokerRoomEnum.PokerStars, CurrencyEnum.USD, 5m, 0.20m);
                Register(uow, "Hero", PokerRoomEnum.Winamax, CurrencyEnum.EUR, 5m, 0.35m);

                // One plain XML file and two zips of a hand/summary pair, imported in turn.
                var logs = new[] { Import(Copy(IPokerSession)), Import(Zip("ps.zip", PsHands, PsSummary)), Import(Zip("wm.zip", WmHands, WmSummary)) };

                Assert.All(logs, x => Assert.True(x.DataImportStatus == DataImportStatusEnum.Success, x.Details + x.Errors));
                // Each of the three inputs ends up as one file under ok.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(_dir, "ok"), "*", SearchOption.AllDirectories).Length);
                var db = new UnitOfWork(new SchoolDBContext());
                var ipoker = Saved(db, "Hero", PokerRoomEnum.IPoker, 550001);
                // The XML session also yields a session code alongside the tournament number.
                Assert.Equal((2, 10m, 880001L), (ipoker.Summary.Hands, ipoker.Summary.MoneyNetWon, ipoker.SessionCode.Value));
                Assert.Equal(515m, ipoker.Summary.ChipNetWon);
                var ps = Saved(db, "Hero", PokerRoomEnum.PokerStars, 3456789012);
                Assert.Equal((4, 20m, 1000m), (ps.Summary.Hands, ps.Summary.MoneyNetWon, ps.Summary.ChipNetWon.Value));
                var wm = Saved(db, "Hero", PokerRoomEnum.Winamax, 700000001);
                // The multiplier and EUR currency come through for this room's archive.
                Assert.Equal((2, 10m, 1000m, 2d), (wm.Summary.Hands, wm.Summary.MoneyNetWon, wm.Summary.ChipNetWon.Value, wm.Multiplier.Value));
                Assert.Equal(CurrencyEnum.EUR, wm.Buyin.Currency);
                Assert.True(wm.IsComplete);
            }
        }

        [Fact]
        public void CoveringAllInCalledForLessGetsItsExcessBackBeforeTheBoard()
        {
            using (var uow = Db.Fresh())
            {
                Register(uow, "Hero", PokerRoomEnum.IPoker, CurrencyEnum.USD, 5m, 0.35m);
                // Olaf limps, Hero (530) shoves 525 in all, Olaf calls all in for 475: 50 go back to Hero before the flop.
                var file = Copy(IPokerSession);
                // The original action is replaced by a call, hero's all-in raise and the
                // opponent's all-in call for less; the replacement actions keep consecutive
                // numbers.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<action no=\"7\" player=\"Olaf\" type=\"7\" sum=\"460\" />", "<action no=\"7\" player=\"Olaf\" type=\"3\" sum=\"15\" /><action no=\"8\" player=\"Hero\" type=\"7\" sum=\"495\" />")
                    .Replace("<action no=\"8\" player=\"Hero\" type=\"3\" sum=\"445\" />", "<action no=\"9\" player=\"Olaf\" type=\"7\" sum=\"445\" />"));

                Assert.Equal(DataImportStatusEnum.Success, Import(file).DataImportStatus);
                // 525 put in against a 475 call leaves 50 uncalled. The expected 515 is the same
                // net as the unedited session gives, so the 50 that came back does not count as
                // lost.
                Assert.Equal(515m, Saved(new UnitOfWork(new SchoolDBContext()), "Hero", PokerRoomEnum.IPoker, 550001).Summary.ChipNetWon);
            }
        }

        [Fact]
        public void PlayerAppParsesFilesWithoutTheDatabaseFilter()
        {
            // Db.Fresh points the connection at a new database, although the parse itself skips
            // the database filter.
            using (Db.Fresh())
            {
                // The player app zips a chosen HH/TS pair, parses the archive, then reads its summaries.
                var files = new List<string> { PsHands, PsSummary };
                Assert.True(PokerStarsArchiveMultiFileHandler.IsPokerStarsMultiFileArchiveFiles(files));
                var zip = new PokerStarsArchiveMultiFileHandler().Zip(files);
                // Create picks the strategy from the file, and the cast relies on a zip of this
                // pair giving the multi-file strategy.
                var strategy = (PokerStarsHHArchiveMultiFileImportStrategy)HandHistoryImportStrategy.Create(zip, null);
                var (errors, log, sb) = (new List<Exception>(), new DataImportLog(), new StringBuilder());

                var hands = strategy.ParseHandHistory(out List<long?> noSummary, ref errors, ref log, ref sb, false, null);
                // A second overload reads the tournament summaries from the same archive.
                strategy.ParseHandHistory(out List<HandHistories.Objects.Tournament.TournSummary> summaries, ref errors);

                Assert.Empty(errors);
                Assert.Equal(4, hands.Count);
                // Every tournament has its summary, so no number is listed as missing one.
                Assert.Empty(noSummary);
                Assert.Equal("Hero", log.ScreenName);
                Assert.Equal(20m, hands[0].Hero.Winnings.Amount);
                Assert.Equal(20m, summaries.Single().Players["Hero"].Winnings.Amount);

                // A PokerStars text file without a hero takes the player's default screen name.
                var text = Copy(PsHands, "nohero.txt");
                // Removing every dealt-to-hero line leaves hands in which no hero can be found.
                File.WriteAllText(text, File.ReadAllText(text).Replace("Dealt to Hero [Ah Kd]", "").Replace("Dealt to Hero [7c 2d]", "").Replace("Dealt to Hero [As Ac]", "").Replace("Dealt to Hero [9s 8s]", ""));
                // The last argument supplies the name to use as hero when the file names none.
                var textHands = HandHistoryImportStrategy.Create(text, null).ParseHandHistory(out noSummary, ref errors, ref log, ref sb, false, "Kat 77");
                Assert.All(textHands, x => Assert.Equal("Kat 77", x.Hero.PlayerName));
            }
        }

        [Fact]
        public void PlayerAppParsesIPokerXmlWithoutADatabase()
        {
            var (errors, log, sb) = (new List<Exception>(), new DataImportLog(), new StringBuilder());
            // The player app has no CRM database: for the parse, the connection points at a folder without one.
            var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
            // This folder is never created, so there is no database to open.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(_dir, "no-database"));
            List<HandHistories.Objects.Hand.HandHistory> hands;
            try
            {
                hands = HandHistoryImportStrategy.Create(IPokerSession, null).ParseHandHistory(out List<long?> noSummary, ref errors, ref log, ref sb, false, null);
            }
            finally
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", dataDirectory);
            }

            Assert.Empty(errors);
            Assert.Equal(new long[] { 66000001, 66000002 }, hands.Select(x => x.HandId));
            // Hero has no winnings object in the first hand, hence the ?. and the null entry.
            Assert.Equal(new decimal?[] { null, 10m }, hands.Select(x => x.Hero.Winnings?.Amount));
        }
}
}
