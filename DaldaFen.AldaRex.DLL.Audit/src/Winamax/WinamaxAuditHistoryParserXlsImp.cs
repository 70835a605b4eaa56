/*
 * Reads a Winamax tournament export kept as an Excel workbook. ParseFile first has Excel save the
 * workbook as a CSV file under _temp, reads its lines and deletes that file. It then follows the
 * same steps as the CSV parser: language from the header line, rows mapped through the language's
 * class map, each row expanded into two or three AuditRecordMap entries, and the earliest and
 * latest dates taken. It differs in using a comma delimiter, a looser English header test and a
 * month-first date pattern.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using DaldaFen.AldaRex.DLL.Audit.Common;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Globalization;

namespace DaldaFen.AldaRex.DLL.Audit.Winamax
{
    /// <summary>
    /// Implements IAuditHistoryParser with a fixed room. The screen name comes from the original
    /// workbook's name, not from the temporary CSV.
    /// </summary>
    public class WinamaxAuditHistoryParserXlsImp : IAuditHistoryParser
    {
        public AuditHistoryResult ParseFile(string filePath)
        {
            var result = new AuditHistoryResult();
            // ConvertXlsToCsv starts Excel through interop, so Excel must be installed on the
            // machine where this runs.
            var csvFilePath = ConvertXlsToCsv(filePath);
            var lines = File.ReadAllLines(csvFilePath, Encoding.UTF7);

            // The lines are already in memory, so the temporary CSV is removed before any parsing
            // starts.
            File.Delete(csvFilePath);

            result.PokerRoom = GetPokerRoom();
            // An empty workbook gives no lines[0] and throws here, ahead of the empty check.
            result.Language = GetLanguage(lines[0]);
            result.ScreenName = GetScreenName(filePath);
            result.Records = ConvertRecords(GetWinamaxRecords(lines, result.Language));

            // This check is needed before GetDatesRange, whose Min and Max throw on an empty list;
            // a header with no rows lands here.
            if (result.Records.Count == 0)
            {
                throw new Exception("File is empty.");
            }

            result.DatesRange = GetDatesRange(result.Records);

            return result;
        }

        public AuditPokerRoom GetPokerRoom(string filePath)
        {
            return GetPokerRoom();
        }

        public string GetScreenName(string filePath)
        {
            // The first six characters of the workbook name are dropped, and a name shorter than
            // six throws ArgumentOutOfRangeException.
            return Path.GetFileNameWithoutExtension(filePath).Substring(6);
        }

        private AuditPokerRoom GetPokerRoom()
        {
            return AuditPokerRoom.Winamax;
        }

        private AuditLanguage GetLanguage(string line)
        {
            // Any header containing Tournament counts as English. The test is case-sensitive and
            // runs before the French one.
            if (line.Contains("Tournament"))
            {
                return AuditLanguage.EN_EN;
            }

            if (line.Contains("Identifiant du tournoi"))
            {
                return AuditLanguage.FR;
            }
            
            throw new Exception("Not supported language.");
        }

        private DateTime[] GetDatesRange(List<AuditRecordMap> records)
        {
            // Index 0 holds the earliest date and index 1 the latest.
            var dates = new DateTime[2];

            dates[0] = records.Min(x => x.DateTime);
            dates[1] = records.Max(x => x.DateTime);

            return dates;
        }

        private List<AuditRecordMap> ConvertRecords(List<WinamaxAuditRecordMap> records)
        {
            var result = new List<AuditRecordMap>();
            // Each row gives a registration at the begin date with minus the buy-in, and a
            // completion at the end date with zero. It adds a win at the end date only when
            // winnings are above zero. The win carries winnings plus buy-in, so the row nets to
            // its winnings: buy-in 5 and winnings 12 give -5, 0 and 17, for a total of 12.
            foreach (var r in records)
            {
                result.Add(new AuditRecordMap
                {
                    DateTime = r.BeginDate,
                    Number = r.Id,
                    Amount = -1.0M * r.Buyin,
                    TournDescription = r.Name,
                    FullTextDescription = r.FullTextDescription,
                    Action = WinamaxConvention.TournamentRegistration,
                    Game = WinamaxConvention.GetGameDescription(r.Name, r.Buyin),
                    AccountCurrency = "EUR"
                });

                result.Add(new AuditRecordMap
                {                    
                    Amount = 0.0M,
                    DateTime = r.EndDate,
                    Number = r.Id,                    
                    TournDescription = r.Name,
                    FullTextDescription = r.FullTextDescription,
                    Action = WinamaxConvention.TournamentComplete,
                    Game = WinamaxConvention.GetGameDescription(r.Name, r.Buyin),
                    AccountCurrency = "EUR"                    
                });

                if (r.Winnings > 0.0M)
                {
                    result.Add(new AuditRecordMap
                    {
                        DateTime = r.EndDate,
                        Number = r.Id,
                        Amount = r.Winnings + r.Buyin, 
                        TournDescription = r.Name,
                        FullTextDescription = r.FullTextDescription,
                        Action = WinamaxConvention.TournamentWon,
                        Game = WinamaxConvention.GetGameDescription(r.Name, r.Buyin),
                        AccountCurrency = "EUR"
                    });
                }
            }

            return result;
        }

        private List<WinamaxAuditRecordMap> GetWinamaxRecords(string[] lines, AuditLanguage lang)
        {
            var winamaxRecords = new List<WinamaxAuditRecordMap>();
            // The lines are joined back into one text for CsvHelper, with the header first.
            using (TextReader reader = new StringReader(string.Join(Environment.NewLine, lines)))
            {
                var csv = new CsvReader(reader);
                // Excel's CSV output is read with commas, unlike the semicolons of the direct
                // export.
                csv.Configuration.Delimiter = ",";
                csv.Configuration.HasHeaderRecord = true;
                // The language found in the header picks both the date culture and the class map,
                // which matches columns by header name.
                csv.Configuration.CultureInfo = GetProvider(lang);                
                SetRegisterClassMap(ref csv, lang);

                try
                {
                    while (csv.Read())
                    {
                        var record = csv.GetRecord<WinamaxAuditRecordMap>();
                        // The raw row text travels with the record into every AuditRecordMap built
                        // from it.
                        record.FullTextDescription = csv.Parser.Context.RawRecord;
                        winamaxRecords.Add(record);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are rethrown with a prefixed message and the original as the inner
                    // exception, so no partial list is returned.
                    throw new Exception("CsvReader exception: " + ex.Message, ex);
                }
            }

            return winamaxRecords;
        }

        /// <summary>
        /// Only English and French have class maps, and any other language throws
        /// NotImplementedException.
        /// </summary>
        private void SetRegisterClassMap(ref CsvReader csv, AuditLanguage lang)
        {
            if (lang == AuditLanguage.EN_EN)
            {
                csv.Configuration.RegisterClassMap<WinamaxAuditRecordMapEn>();
            }
            else if (lang == AuditLanguage.FR)
            {
                csv.Configuration.RegisterClassMap<WinamaxAuditRecordMapFr>();
            }
            else
            {
                throw new NotImplementedException(string.Format("Not supported language {0}.", lang));
            }
        }

        private CultureInfo GetProvider(AuditLanguage lang)
        {
            // The clone is needed because InvariantCulture itself is read-only.
            var provider = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            if (lang == AuditLanguage.EN_EN || lang == AuditLanguage.FR)
            {
                var format = new DateTimeFormatInfo();
                // Here the pattern is month-first, so 03/04/2019 10:15 is read as 4 March, while
                // the CSV parser reads the same text as 3 April.
                format.SetAllDateTimePatterns(new string[] { "MM/dd/yyyy hh:mm" }, 'd');
                provider.DateTimeFormat = format;
            }
            else
            {
                throw new NotImplementedException(string.Format("Not supported language {0}.", lang));
            }

            return provider;
        }

        private string ConvertXlsToCsv(string filePath)
        {
            // The GUID file name under _temp in the base folder keeps concurrent conversions
            // apart, and the folder is created when missing.
            var guid = Guid.NewGuid().ToString("N");
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp");            
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // This is the path Excel writes the CSV to, and ParseFile deletes it after reading.
            string newPath = Path.Combine(folder, guid + ".csv");            
            
            ApplicationClass app = new Microsoft.Office.Interop.Excel.ApplicationClass();

            // Turn off annoying messages
            app.DisplayAlerts = false;

            // Open xls file
            Workbook wb = app.Workbooks.Open(filePath,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing,
                                               Type.Missing);

            // Select File and Save As and Save again.. 
            wb.SaveAs(newPath,
                         XlFileFormat.xlCSV,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         XlSaveAsAccessMode.xlNoChange,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing,
                         Type.Missing);

            // Closing the workbook and quitting Excel end the interop session before the path is
            // returned.
            wb.Close(Type.Missing,
                         Type.Missing,
                         Type.Missing);

            app.Quit();
            return newPath;
        }
    }
}
