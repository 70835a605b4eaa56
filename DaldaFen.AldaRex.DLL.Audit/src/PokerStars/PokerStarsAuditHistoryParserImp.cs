/*
 * Parses a PokerStars audit CSV export into audit records. It drops the title lines above the
 * header, lets the header decide the language, and maps each row with the English class map while
 * keeping the raw line. The screen name comes from the file name, and the date range runs from the
 * earliest record to the latest.
 */
using CsvHelper;
using DaldaFen.AldaRex.DLL.Audit.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DaldaFen.AldaRex.DLL.Audit.PokerStars
{
    public class PokerStarsAuditHistoryParserImp : IAuditHistoryParser
    {
        public AuditHistoryResult ParseFile(string filePath)
        {
            var result = new AuditHistoryResult();
            // Lines before the header row (the report title) are skipped.
            var lines = File.ReadAllLines(filePath).SkipWhile(x => !x.Contains("Date/Time")).ToArray();

            result.PokerRoom = GetPokerRoom();
            // If no header line is found, the list is empty, FirstOrDefault gives null, and this
            // throws as an unsupported language.
            result.Language = GetLanguage(lines.FirstOrDefault());
            result.ScreenName = GetScreenName(filePath);
            result.Records = GetPokerStarsRecords(lines, result.Language);

            // A header with no data rows stops here instead of reaching Min and Max, which throw
            // on an empty list.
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
            // For example, a file named after the account with a .csv extension yields just the
            // account name.
            return Path.GetFileNameWithoutExtension(filePath);
        }

        private AuditPokerRoom GetPokerRoom()
        {
            return AuditPokerRoom.PokerStars;
        }

        private AuditLanguage GetLanguage(string line)
        {
            if (line != null && line.Contains("Table Name / Player / Tournament #"))
            {
                return AuditLanguage.EN_EN;
            }

            throw new Exception("Not supported language.");
        }

        private DateTime[] GetDatesRange(List<AuditRecordMap> records)
        {
            var dates = new DateTime[2];

            // Index 0 holds the earliest record time and index 1 the latest.
            dates[0] = records.Min(x => x.DateTime);
            dates[1] = records.Max(x => x.DateTime);

            return dates;
        }

        private List<AuditRecordMap> GetPokerStarsRecords(string[] lines, AuditLanguage lang)
        {
            var records = new List<AuditRecordMap>();
            // Rejoining the kept lines lets CsvReader read the header as its first record.
            using (TextReader reader = new StringReader(string.Join(Environment.NewLine, lines)))
            {
                var csv = new CsvReader(reader);
                csv.Configuration.HasHeaderRecord = true;
                csv.Configuration.CultureInfo = CultureInfo.InvariantCulture;
                csv.Configuration.RegisterClassMap<PokerStarsAuditRecordMapEn>();

                try
                {
                    while (csv.Read())
                    {
                        var record = csv.GetRecord<AuditRecordMap>();
                        // Keeps the row's unparsed CSV text alongside the mapped fields.
                        record.FullTextDescription = csv.Parser.Context.RawRecord;
                        records.Add(record);
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception is kept; only the message gets a prefix.
                    throw new Exception("CsvReader exception: " + ex.Message, ex);
                }
            }

            return records;
        }
    }
}
