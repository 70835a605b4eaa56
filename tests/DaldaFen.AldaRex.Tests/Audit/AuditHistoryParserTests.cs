/*
 * Checks that AuditHistoryHelper.ParseFile reads Winamax, PartyPoker and PokerStars audit exports,
 * as xlsx, csv or tagged pdf, into AuditRecordMap rows, and that WinamaxAuditHistoryParserCsvImp
 * reads csv on its own. Each test writes a small file into its own folder, parses it and compares
 * the records through Describe, which fixes number and date formatting so the expected strings
 * hold on any machine. In the Winamax and PartyPoker cases a Sit & Go gives Registration with the
 * negated buy-in, then Complete with 0, then Won only when something was won. A PartyPoker file
 * with no Sit & Go row throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.Audit.Common;
using DaldaFen.AldaRex.DLL.Audit.Winamax;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Audit
{
    public class AuditHistoryParserTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and two
        /// tests can both write Audit_hero.xlsx without clashing.
        /// </summary>
        private readonly string _folder = AuditFiles.NewFolder();

        /// <summary>
        /// English Winamax column titles; the French test uses translated titles in the same order.
        /// </summary>
        private static readonly string[] WinamaxHeader = { "Tournament ID", "Tournament Name", "Buy-In", "Start Date", "End Date", "Winnings" };

        [Fact]
        public void WinamaxXlsx_GivesRegistrationCompleteAndWonInEurAtEasternTime()
        {
            var path = Path.Combine(_folder, "Audit_hero.xlsx");
            AuditFiles.WriteXlsx(path, WinamaxHeader,
                new object[] { 123, "Expresso", 5, "09/25/2017 14:05", "09/25/2017 14:12", 10 },
                new object[] { 124, "Expresso", 5, "09/26/2017 09:00", "09/26/2017 09:08", 0 });

            var result = AuditHistoryHelper.ParseFile(path);

            Assert.Equal(("hero", AuditPokerRoom.Winamax, AuditLanguage.EN_EN), (result.ScreenName, result.PokerRoom, result.Language));
            // Worked case: tournament 123 has buy-in 5 and winnings 10, giving Registration -5,
            // Complete 0 and Won 15, the buy-in plus the winnings; tournament 124 won 0, so it has
            // no Won line. Every time is four hours before the file's, 14:05 becoming 10:05.
            Assert.Equal(new[]
            {
                "(Winamax) Tournament Registration 123 -5 09/25/2017 10:05",
                "(Winamax) Tournament Complete 123 0 09/25/2017 10:12",
                "(Winamax) Tournament Won 123 15 09/25/2017 10:12",
                "(Winamax) Tournament Registration 124 -5 09/26/2017 05:00",
                "(Winamax) Tournament Complete 124 0 09/26/2017 05:08"
            }, result.Records.Select(Describe));
            // The buy-in of 5 comes back split as 4.65 and 0.35, and the currency is EUR although
            // the file names none.
            Assert.All(result.Records, r => Assert.Equal(("EUR", "(Winamax) NL Hold'em Sit&Go Buy-In: 4.65/0.35"), (r.AccountCurrency, r.Game)));
            // DatesRange spans from the first record's time, the first registration, to the last
            // one's, the second completion.
            Assert.Equal(new[] { new DateTime(2017, 9, 25, 10, 5, 0), new DateTime(2017, 9, 26, 5, 8, 0) }, result.DatesRange);
        }

        [Fact]
        public void WinamaxXlsx_FrenchHeadersAndDotDecimalsOnACommaDecimalMachine()
        {
            var path = Path.Combine(_folder, "Audit_hero.xlsx");
            AuditFiles.WriteXlsx(path, new object[] { "Identifiant du tournoi", "Nom du tournoi", "Montant des frais d'inscription", "Date de d\u00e9but", "Date de fin", "Montant gagn\u00e9" },
                new object[] { 123, "Expresso", 5, "09/25/2017 14:05", "09/25/2017 14:12", 10.5 });

            var culture = CultureInfo.CurrentCulture;
            // French culture uses a comma as decimal separator, so this checks that winnings of
            // 10.5 are still read as ten and a half.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            AuditHistoryResult result;
            try
            {
                result = AuditHistoryHelper.ParseFile(path);
            }
            finally
            {
                // Restored in finally so that a failing parse does not leave later code on this
                // thread running under fr-FR.
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(AuditLanguage.FR, result.Language);
            // 10.5 won plus the 5 buy-in gives 15.5.
            Assert.Equal("(Winamax) Tournament Won 123 15.5 09/25/2017 10:12", Describe(result.Records.Last()));
        }

        [Fact]
        public void WinamaxCsv_ReadsSemicolonsAndDayFirstDates()
        {
            var path = Path.Combine(_folder, "Audit_hero.csv");
            // Same columns joined by semicolons, with day-first dates; the expected records are
            // those of the xlsx case, 25/09/2017 being read as September 25.
            File.WriteAllLines(path, new[] { string.Join(";", WinamaxHeader), "123;Expresso;5;25/09/2017 14:05;25/09/2017 14:12;10" });

            var result = new WinamaxAuditHistoryParserCsvImp().ParseFile(path);

            Assert.Equal(new[]
            {
                "(Winamax) Tournament Registration 123 -5 09/25/2017 10:05",
                "(Winamax) Tournament Complete 123 0 09/25/2017 10:12",
                "(Winamax) Tournament Won 123 15 09/25/2017 10:12"
            }, result.Records.Select(Describe));

            // The French header has accented letters, written here in Latin-1 rather than the
            // UTF-8 of the first file, and must still be recognised as French.
            File.WriteAllLines(path, new[] { "Identifiant du tournoi;Nom du tournoi;Montant des frais d'inscription;Date de d\u00e9but;Date de fin;Montant gagn\u00e9",
                "123;Expresso;5;25/09/2017 14:05;25/09/2017 14:12;10" }, System.Text.Encoding.Latin1);
            var french = new WinamaxAuditHistoryParserCsvImp().ParseFile(path);
            Assert.Equal((AuditLanguage.FR, 3), (french.Language, french.Records.Count));
        }

        [Fact]
        public void PartyPokerXlsx_SitAndGoRowsGiveRegistrationCompleteAndWon()
        {
            var path = Path.Combine(_folder, "Party_hero.xlsx");
            // Day-first dates: 05-03-2016 is expected back as March 5. The Db row with 10.00 USD
            // game balance gives Registration -10, the Cr row with 30.00 gives Complete and Won
            // 30, and the Weekly Cashback row adds nothing.
            AuditFiles.WriteXlsx(path,
                new object[] { "Date (in ET)", "Transaction", "Table Id", "Initial Account Balance", "Game Balance in AC", "Final Balance", "Db/Cr" },
                new object[] { "05-03-2016 01:20:00", "Taken To Sit & Go Hero SE $10 Sit & Go 3-Handed", 123456, "100.00 USD", "10.00 USD", "90.00 USD", "Db" },
                new object[] { "05-03-2016 01:30:00", "Weekly Cashback", "", "90.00 USD", "1.00 USD", "91.00 USD", "Cr" },
                new object[] { "05-03-2016 01:35:00", "Taken From Sit & Go Hero SE $10 Sit & Go 3-Handed", 123456, "91.00 USD", "30.00 USD", "121.00 USD", "Cr" });

            var result = AuditHistoryHelper.ParseFile(path);

            Assert.Equal(("hero", AuditPokerRoom.PartyPoker), (result.ScreenName, result.PokerRoom));
            Assert.Equal(new[]
            {
                "(PartyPoker) Tournament Registration 123456 -10 03/05/2016 01:20",
                "(PartyPoker) Tournament Complete 123456 0 03/05/2016 01:35",
                "(PartyPoker) Tournament Won 123456 30 03/05/2016 01:35"
            }, result.Records.Select(Describe));
            Assert.All(result.Records, r => Assert.Equal(("USD", "(PartyPoker) Spin & Go 3-Handed", "(PartyPoker) NL Hold'em Sit&Go Buy-In: 9.40/0.60"),
                (r.AccountCurrency, r.TournDescription, r.Game)));
        }

        [Fact]
        public void PartyPokerPdf_OneMarkedContentBlockPerCellGivesTheSameRecords()
        {
            var path = Path.Combine(_folder, "Party_hero.pdf");
            // Each cell is its own marked-content block. Dates use a month name, and the buy-in is
            // written (2.76/.24) in the transaction text; the 3.00 and 9.00 USD game balances give
            // Registration -3 and Won 9.
            AuditFiles.WriteTaggedPdf(path,
                new[] { "Date (in ET)", "Transaction", "Table Id", "Game", "Initial Account Balance", "Game Balance in AC", "Final Balance", "Db/Cr", "Status" },
                new[] { "05-Mar-2016 01:20:00", "Taken To Sit & Go Hero SE (2.76/.24)", "123456", "NLH", "100.00 USD", "3.00 USD", "97.00 USD", "Db", "Done" },
                new[] { "05-Mar-2016 01:35:00", "Taken From Sit & Go Hero SE (2.76/.24)", "123456", "NLH", "97.00 USD", "9.00 USD", "106.00 USD", "Cr", "Done" });

            var result = AuditHistoryHelper.ParseFile(path);

            Assert.Equal(("hero", AuditPokerRoom.PartyPoker), (result.ScreenName, result.PokerRoom));
            Assert.Equal(new[]
            {
                "(PartyPoker) Tournament Registration 123456 -3 03/05/2016 01:20",
                "(PartyPoker) Tournament Complete 123456 0 03/05/2016 01:35",
                "(PartyPoker) Tournament Won 123456 9 03/05/2016 01:35"
            }, result.Records.Select(Describe));
            Assert.All(result.Records, r => Assert.Equal(("Sit & Go Hero SE", "(PartyPoker) NL Hold'em Sit&Go Buy-In: 2.76/0.24"), (r.TournDescription, r.Game)));
        }

        [Fact]
        public void PokerStarsCsv_SplitsTableColumnAndReadsAmounts()
        {
            var path = Path.Combine(_folder, "hero.csv");
            // The first line names the account; the third column holds a tournament number with
            // its description or a cash table name, and amounts with thousands separators are
            // quoted.
            File.WriteAllLines(path, new[]
            {
                "Transaction History for hero",
                "Date/Time,Action,Table Name / Player / Tournament #,Game,Account Currency,Amount,Accrued StarsCoin,T Money,Total Accrued StarsCoin After this Transaction",
                "2019/01/05 10:00 PM,Tournament Registration,2512345678 $3 Spin & Go,NL Hold'em,USD,-3.00,0.45,0.00,100.45",
                "2019/01/05 11:00 PM,<b>Table Buy In</b>,Aludra II,NL Hold'em,USD,\"-1,250.00\",0.00,2.50,\"1,100.45\"",
                "2019/01/06 09:00 AM,Tournament Won,2512345679,NL Hold'em,EUR,6.00,0.00,0.00,100.45"
            });

            var result = AuditHistoryHelper.ParseFile(path);

            Assert.Equal(("hero", AuditPokerRoom.PokerStars), (result.ScreenName, result.PokerRoom));
            // Worked cases: "2512345678 $3 Spin & Go" splits into number 2512345678 and
            // description "$3 Spin & Go"; "<b>Table Buy In</b>" loses its tags and, having no
            // number, leaves a double space in Describe; "-1,250.00" reads as -1250 and 10:00 PM
            // as 22:00. T Money, Accrued StarsCoin and the running total land in AccruedTMoney,
            // AccruedStarsCoin and StarsCoinBalance.
            Assert.Equal(new[]
            {
                "Tournament Registration 2512345678 -3 01/05/2019 22:00 |  | $3 Spin & Go | 0.00 0.45 100.45 USD",
                "Table Buy In  -1250 01/05/2019 23:00 | Aludra II |  | 2.50 0.00 1100.45 USD",
                "Tournament Won 2512345679 6 01/06/2019 09:00 |  |  | 0.00 0.00 100.45 EUR"
            }, result.Records.Select(r => $"{Describe(r)} | {r.CashTableDescription} | {r.TournDescription} | {r.AccruedTMoney} {r.AccruedStarsCoin} {r.StarsCoinBalance} {r.AccountCurrency}"));
            Assert.Equal(new[] { new DateTime(2019, 1, 5, 22, 0, 0), new DateTime(2019, 1, 6, 9, 0, 0) }, result.DatesRange);
        }

        [Fact]
        public void FileWithoutSitAndGoRows_ThrowsNoRecords()
        {
            var path = Path.Combine(_folder, "Party_hero.xlsx");
            AuditFiles.WriteXlsx(path,
                new object[] { "Date (in ET)", "Transaction", "Initial Account Balance", "Game Balance in AC", "Final Balance", "Db/Cr" },
                new object[] { "05-03-2016 01:30:00", "Weekly Cashback", "90.00 USD", "1.00 USD", "91.00 USD", "Cr" });

            // The only row is a cashback, which yields no record, so ParseFile throws a plain
            // Exception with this message.
            Assert.Equal("Ok error, no records in the file.", Assert.Throws<Exception>(() => AuditHistoryHelper.ParseFile(path)).Message);
        }

        private static string Describe(AuditRecordMap r)
        {
            // The 0.## format drops trailing zeros (-3.00 becomes -3, 15.5 stays), and the
            // invariant-culture date keeps the expected strings the same under any current
            // culture.
            return $"{r.Action} {r.Number} {r.Amount:0.##} {r.DateTime.ToString("MM/dd/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture)}";
        }
    }
}
