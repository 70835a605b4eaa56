/*
 * Turns a PartyPoker audit spreadsheet into an AuditHistoryResult. SaveXlsAsCsv has Excel save the
 * workbook as a temporary CSV, whose lines are read before the file is deleted. The header row
 * must contain Date (in ET) to pass the language check. CsvHelper maps the rows with
 * PartyPokerAuditRecordMapXls, and ConvertRecords keeps only Sit & Go Hero SE buy-ins and payouts,
 * labelled through PartyPokerConvention. The interop calls need Excel installed on the machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.DLL.Audit.Common;
using CsvHelper;
using DaldaFen.AldaRex.DLL.Audit;
using Excel = Microsoft.Office.Interop.Excel;
using System.Globalization;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class PartyPokerAuditHistoryParserXlsImp
        : IAuditHistoryParser
    {
        public AuditHistoryResult ParseFile(string filePath)
        {
            var result = new AuditHistoryResult();

            var csvFilePath = SaveXlsAsCsv(filePath);
            // Read as UTF-7, and the temporary file is deleted at once, before any parsing can
            // fail.
            var lines = File.ReadAllLines(csvFilePath, Encoding.UTF7);
            File.Delete(csvFilePath);
            result.PokerRoom = GetPokerRoom();
            // lines[0] is the header row; an empty CSV throws IndexOutOfRangeException here.
            result.Language = GetLanguage(lines[0]);
            result.ScreenName = GetScreenName(filePath);
            result.Records = ConvertRecords(GetPartyPokerRecords(lines, result.Language));
            // Zero records is an error, which also keeps GetDatesRange from calling Min on an
            // empty list.
            if (result.Records.Count == 0)
                throw new Exception("Ok error, no records in the file.");

            result.DatesRange = GetDatesRange(result.Records);
            return result;
        }

        /// <summary>
        /// Same conversion as ParseFile, but returns the mapped rows unfiltered.
        /// </summary>
        public List<PartyPokerAuditRecordMap> ParseFileOriginal(string filePath)
        {
            
            var csvFilePath = SaveXlsAsCsv(filePath);
            var lines = File.ReadAllLines(csvFilePath, Encoding.UTF7);
            File.Delete(csvFilePath);
            return GetPartyPokerRecords(lines, GetLanguage(lines[0]));
        }

        public AuditPokerRoom GetPokerRoom(string filePath)
        {
            return GetPokerRoom();
        }

        public string GetScreenName(string filePath)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            // Drops the first six characters of the name without extension; shorter names throw
            // ArgumentOutOfRangeException.
            return fileName.Substring(6);
        }

        private AuditPokerRoom GetPokerRoom()
        {
            return AuditPokerRoom.PartyPoker;
        }

        private AuditLanguage GetLanguage(string line)
        {
            // Only the English header text is recognised; any other header stops the parse with an
            // exception.
            if (line.Contains("Date (in ET)"))
                return AuditLanguage.EN_EN;
            throw new Exception("Not supported language or regex pattern mismatch.");
        }

        private DateTime[] GetDatesRange(List<AuditRecordMap> records)
        {
            // Earliest and then latest record time; ParseFile ensures the list is not empty.
            return new[] { records.Min(x => x.DateTime), records.Max(x => x.DateTime) };
        }

        private List<AuditRecordMap> ConvertRecords(List<PartyPokerAuditRecordMap> records)
        {
            var result = new List<AuditRecordMap>();
            // Unlike the PDF parser, rows are not filtered on TableId before the transaction
            // checks.
            foreach (var rec in records)
            {
                // Only Sit & Go Hero SE transactions are converted; Taken To gives one negated
                // buy-in record, so an amount of 20 becomes -20.
                if (rec.Transaction.Contains("Sit & Go Hero SE"))
                {
                    if (rec.Transaction.Contains("Taken To"))
                    {
                        // Game is null unless the transaction also contains Taken and one of the
                        // dollar stakes PartyPokerConvention knows.
                        result.Add(new AuditRecordMap()
                        {
                            Number = rec.TableId,
                            DateTime = rec.DateTime,
                            Amount = (rec.GameBalance.Amount) * (-1.0m),
                            FullTextDescription = rec.FullText,

                            Action = PartyPokerConvention.TournamentRegistrationAction,
                            TournDescription = PartyPokerConvention.GetTournamentDescription(),
                            Game = PartyPokerConvention.GetGameDescription(rec.Transaction),
                            AccountCurrency = "USD"
                        });
                    }
                    else if (rec.Transaction.Contains("Taken From"))
                    {
                        // Taken From always gives a zero-amount completion record, plus a won
                        // record carrying the balance when it is positive.
                        result.Add(new AuditRecordMap()
                        {
                            Amount = 0.0M,
                            Number = rec.TableId,
                            DateTime = rec.DateTime,
                            FullTextDescription = rec.FullText,

                            Action = PartyPokerConvention.TournamentCompleteAction,
                            TournDescription = PartyPokerConvention.GetTournamentDescription(),
                            Game = PartyPokerConvention.GetGameDescription(rec.Transaction),
                            AccountCurrency = "USD"
                        });
                        if (rec.GameBalance.Amount > 0.0M)
                        {
                            result.Add(new AuditRecordMap()
                            {
                                Number = rec.TableId,
                                DateTime = rec.DateTime,
                                Amount = rec.GameBalance.Amount,
                                FullTextDescription = rec.FullText,

                                Action = PartyPokerConvention.TournamentWonAction,
                                TournDescription = PartyPokerConvention.GetTournamentDescription(),
                                Game = PartyPokerConvention.GetGameDescription(rec.Transaction),
                                AccountCurrency = "USD"
                            });
                        }
                    }
                }
            }

            return result;
        }
        private List<PartyPokerAuditRecordMap> GetPartyPokerRecords(string[] lines, AuditLanguage lang)
        {
            List<PartyPokerAuditRecordMap> result = new List<PartyPokerAuditRecordMap>();

            // The lines are rejoined so CsvReader reads them as one text, with the first line as
            // the header.
            using (TextReader reader = new StringReader(string.Join(Environment.NewLine, lines)))
            {
                var csv = new CsvReader(reader);
                // The class map is registered before any row is read.
                SetRegisterClassMap(ref csv, lang);
                csv.Configuration.HasHeaderRecord = true;
                
                csv.Configuration.CultureInfo = GetProvider(lang);

                try
                {
                    while (csv.Read())
                    {
                        var rec = csv.GetRecord<PartyPokerAuditRecordMap>();
                        // The raw row text is kept for FullTextDescription.
                        rec.FullText = csv.Parser.Context.RawRecord;
                        result.Add(rec);
                    }
                }
                catch (Exception ex)
                {
                    // Any parse or mapping error aborts the whole file, and the original is kept
                    // as the inner exception.
                    throw new Exception("CsvReader exception: " + ex.Message, ex);
                }

            }
            return result;
        }

        private void SetRegisterClassMap(ref CsvReader csv, AuditLanguage lang)
        {
            // lang is ignored; one map serves all files.
            csv.Configuration.RegisterClassMap<PartyPokerAuditRecordMapXls>();
        }

        private CultureInfo GetProvider(AuditLanguage lang)
        {
            CultureInfo customCulture = (CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            // Numeric day, month and year with a 12-hour hh clock, set as the short-date pattern
            // on an invariant clone.
            dtfi.SetAllDateTimePatterns(new[] { "dd-MM-yyyy hh:mm:ss" }, 'd');


            customCulture.DateTimeFormat = dtfi;

            return customCulture;
        }

        private string SaveXlsAsCsv(string filePath)
        {
            // A 32-hex-digit GUID name keeps temporary files from colliding.
            var fileNameWithoutExt = Guid.NewGuid().ToString("N");
            // A _temp folder under the application base directory, created on first use.
            var directoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp");

            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            var result = Path.Combine(directoryPath, fileNameWithoutExt + ".csv");

            
            Excel.Application excelApp = new Excel.Application();
            // Turning off alerts keeps Excel from stopping on prompts raised by the CSV save.
            excelApp.DisplayAlerts = false;
            var wb = excelApp.Workbooks.Open(filePath);

            // Saved in Excel's CSV format, which writes only the active sheet.
            wb.SaveAs(result, Excel.XlFileFormat.xlCSV, AccessMode: Excel.XlSaveAsAccessMode.xlNoChange);
            
            wb.Close();
            // The workbook is closed and Excel quit before the caller reads the file, and the
            // caller deletes it afterwards.
            excelApp.Quit();

            return result;
        }
    }
}
