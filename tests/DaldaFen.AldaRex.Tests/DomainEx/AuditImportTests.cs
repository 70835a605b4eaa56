/*
 * Runs audit files through DataImportFacade.AuditHistoryFile against a fresh CRM database and
 * checks what lands there: audit records, the covered date range, and tournaments rebuilt from the
 * records. Each test seeds its screen name and commits before importing. For one room it also
 * seeds the action and tournament descriptions whose names the file uses. Results are then read
 * back through a new UnitOfWork. A processed file is expected in the ok subfolder, and
 * re-importing an identical file adds no records.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.Tests.Audit;
using Xunit;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>
    /// Shares the Db collection, so these tests run one at a time alongside the other database
    /// tests.
    /// </summary>
    [Collection("Db")]
    public class AuditImportTests
    {
        /// <summary>
        /// Each test instance gets its own folder for the input files and the ok and error
        /// subfolders.
        /// </summary>
        private readonly string _folder = AuditFiles.NewFolder();

        private DataImportLog Import(string path)
        {
            // Processed files end up in ok or error under the test folder; no cancellation is ever
            // requested.
            return new DataImportFacade().AuditHistoryFile(path, Path.Combine(_folder, "ok"), Path.Combine(_folder, "error"), DataImportSourceEnum.HTManual, CancellationToken.None);
        }

        private string WinamaxFile(string header = "Tournament ID")
        {
            // The file name ends with the screen name, and the log is expected to report that same
            // name.
            var path = Path.Combine(_folder, "Audit_hero.xlsx");
            // Two tournaments: 123 pays out 10 and 124 pays nothing.
            AuditFiles.WriteXlsx(path, new object[] { header, "Tournament Name", "Buy-In", "Start Date", "End Date", "Winnings" },
                new object[] { 123, "Expresso", 5, "09/25/2017 14:05", "09/25/2017 14:12", 10 },
                new object[] { 124, "Expresso", 5, "09/26/2017 09:00", "09/26/2017 09:08", 0 });
            return path;
        }

        /// <summary>Winamax's action names and its Expresso (a EUR Spin &amp; Go), as the CRM lists them.</summary>
        private static ScreenName WinamaxCrm(UnitOfWork uow)
        {
            // The action texts in the file are matched against these names to get their action
            // types.
            uow.AuditActionDescriptions.Add(new AuditActionDescription { Name = "(Winamax) Tournament Registration", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentRegistration });
            uow.AuditActionDescriptions.Add(new AuditActionDescription { Name = "(Winamax) Tournament Complete", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentComplete });
            uow.AuditActionDescriptions.Add(new AuditActionDescription { Name = "(Winamax) Tournament Won", Language = LanguageEnum.EN, ActionType = AuditActionTypeEnum.TournamentWon });
            uow.AuditTournDescriptions.Add(new AuditTournDescription { Name = "Expresso", Flags = TournamentFlagEnum.SpinAndGo, BuyInCurrency = CurrencyEnum.EUR });
            var hero = Crm.Hero(uow, "hero", PokerRoomEnum.Winamax);
            // Committed before returning, so the import finds the screen name and descriptions
            // saved.
            uow.Complete();
            return hero;
        }

        [Fact]
        public void WinamaxAuditFileSavesRecordsCoverageAndSpinsThenReportsTheSameFileAsNothingNew()
        {
            int heroId;
            using (var uow = Crm.Fresh())
                heroId = WinamaxCrm(uow).Id;

            var log = Import(WinamaxFile());

            Assert.Equal((DataImportStatusEnum.Success, "hero", DataImportTypeEnum.AuditHistoryFile), (log.DataImportStatus, log.ScreenName, log.DataImportType));
            // Two rows yield five records, which matches a registration and a completion per row
            // plus a win for the row with winnings.
            Assert.Contains("audit: total 5, new 5", log.Details);
            Assert.True(File.Exists(Path.Combine(_folder, "ok", "Audit_hero.xlsx")));
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                Assert.Equal(5, uow.AuditRecords.Find(x => x.ScreenNameId == heroId).Count());
                var range = uow.AuditDateRanges.GetScreenNameRanges(heroId).Single();
                // Stored times are 4 hours earlier than the file's: 14:05 becomes 10:05 and 09:08
                // becomes 05:08, and one range spans the first to the last action.
                Assert.Equal((new DateTime(2017, 9, 25, 10, 5, 0), new DateTime(2017, 9, 26, 5, 8, 0)), (range.BeginDate, range.EndDate));
                var spins = uow.Tournaments.Find(x => x.ScreenNameId == heroId).OrderBy(x => x.Number).ToList();
                Assert.Equal(new long[] { 123, 124 }, spins.Select(x => x.Number));
                // Each tournament takes its flag and currency from the matching description and
                // its 5 buy-in from the file, marked as verified from the room's audit.
                Assert.All(spins, t => Assert.Equal((TournamentFlagEnum.SpinAndGo, 5m, CurrencyEnum.EUR, ImportDataSource.PokerRoom, 4), (t.Flags, t.Buyin.TotalValue, t.Buyin.Currency, t.AuditHistoryVerification, t.Summary.AlgorithmMode.Value)));
                // Registration and completion carry the same 4-hour shift: 14:05 and 14:12 become
                // 10:05 and 10:12.
                Assert.Equal((15m, new DateTime(2017, 9, 25, 10, 5, 0), new DateTime(2017, 9, 25, 10, 12, 0)), (spins[0].Summary.MoneyNetWon, spins[0].DateTimeRegister.Value, spins[0].DateTimeComplete.Value));
                Assert.Single(uow.DataImportLogs.Find(x => x.FileName == "Audit_hero.xlsx"));
            }

            var again = Import(WinamaxFile());
            Assert.Equal(DataImportStatusEnum.Success, again.DataImportStatus);
            // Duplicates are recognised: the repeat counts five records but none new, and both
            // tournaments are already known.
            Assert.Contains("audit: total 5, new 0", again.Details);
            Assert.Contains("tourn records: total 2, new 0", again.Details);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                Assert.Equal(5, uow.AuditRecords.Find(x => x.ScreenNameId == heroId).Count());
                // The coverage range is not duplicated either.
                Assert.Single(uow.AuditDateRanges.GetScreenNameRanges(heroId));
            }
        }

        [Fact]
        public void PokerStarsAuditCsvSavesSpinAndGoTournaments()
        {
            int heroId;
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow);
                uow.Complete();
                heroId = hero.Id;
            }
            var path = Path.Combine(_folder, "hero.csv");
            // Two rows describe one tournament; the third is a cashout, which still becomes an
            // audit record, giving three.
            File.WriteAllLines(path, new[]
            {
                "Transaction History for hero",
                "Date/Time,Action,Table Name / Player / Tournament #,Game,Account Currency,Amount,Accrued StarsCoin,T Money,Total Accrued StarsCoin After this Transaction",
                "2019/01/05 10:00 PM,Tournament Registration,2512345678 $3 NLHE Spin & Go,NL Hold'em Sit&Go Buy-In: 2.76/0.24,USD,-3.00,0.45,0.00,100.45",
                "2019/01/05 10:06 PM,Tournament Won,2512345678 $3 NLHE Spin & Go,NL Hold'em Sit&Go Buy-In: 2.76/0.24,USD,6.00,0.00,0.00,100.45",
                "2019/01/05 11:00 PM,Cashout,,,USD,-50.00,0.00,0.00,100.45"
            });

            var log = Import(path);

            Assert.Equal(DataImportStatusEnum.Success, log.DataImportStatus);
            Assert.True(File.Exists(Path.Combine(_folder, "ok", "hero.csv")));
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                Assert.Equal(3, uow.AuditRecords.Find(x => x.ScreenNameId == heroId).Count());
                var spin = uow.Tournaments.Find(x => x.ScreenNameId == heroId).Single();
                // The number is the first token of the third column; the 3 buy-in matches both the
                // 3.00 debit and 2.76 + 0.24. 10:00 PM is kept as 22:00 with no shift, unlike the
                // spreadsheet.
                Assert.Equal((2512345678L, 3m, 6m, new DateTime(2019, 1, 5, 22, 0, 0)), (spin.Number, spin.Buyin.TotalValue, spin.Summary.MoneyNetWon, spin.DateTimeRegister.Value));
                // The range runs from the first record to the last, so the 23:00 cashout extends
                // it beyond the tournament.
                Assert.Equal((new DateTime(2019, 1, 5, 22, 0, 0), new DateTime(2019, 1, 5, 23, 0, 0)), uow.AuditDateRanges.GetScreenNameRanges(heroId).Select(x => (x.BeginDate, x.EndDate)).Single());
            }
        }

        [Fact]
        public void PartyPokerAuditFileIsTakenForThePartyPokerScreenName()
        {
            int heroId;
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow, "hero", PokerRoomEnum.PartyPoker);
                uow.Complete();
                heroId = hero.Id;
            }
            var path = Path.Combine(_folder, "Party_hero.xlsx");
            // One row each for taking chips to the table and taking them back, with signed
            // balances; the import is expected to turn them into three records.
            AuditFiles.WriteXlsx(path,
                new object[] { "Date (in ET)", "Transaction", "Table Id", "Initial Account Balance", "Game Balance in AC", "Final Balance", "Db/Cr" },
                new object[] { "05-03-2016 01:20:00", "Taken To Sit & Go Hero SE $10 Sit & Go 3-Handed", 123456, "100.00 USD", "10.00 USD", "90.00 USD", "Db" },
                new object[] { "05-03-2016 01:35:00", "Taken From Sit & Go Hero SE $10 Sit & Go 3-Handed", 123456, "90.00 USD", "30.00 USD", "120.00 USD", "Cr" });

            var log = Import(path);

            // The file is attributed to the screen name registered in this room.
            Assert.Equal((DataImportStatusEnum.Success, "hero"), (log.DataImportStatus, log.ScreenName));
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                Assert.Equal(3, uow.AuditRecords.Find(x => x.ScreenNameId == heroId).Count());
        }
    }
}
