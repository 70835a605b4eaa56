/*
 * Turns a PartyPoker audit exported as PDF into an AuditHistoryResult. iTextSharp extraction feeds
 * text through CustomStrategy and CustomEndMarkedContent into the static _pdfFileResult builder,
 * which ParseFile and ParseFileOriginal reset before each read. That text is split into pieces and
 * regrouped nine at a time into comma-separated rows, which CsvHelper reads with
 * PartyPokerAuditRecordPdfMap. ConvertRecords then keeps only Sit & Go Hero SE buy-ins and
 * payouts, labelled through PartyPokerRecordConvention. The screen name comes from the file name,
 * and the language is always English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.DLL.Audit.Common;
using iTextSharp.text.pdf.parser;
using iTextSharp.text;
using iTextSharp.text.pdf;
using CsvHelper;
using System.Globalization;
using DaldaFen.AldaRex.DLL.Audit;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class PartyPokerAuditHistoryParserPdfImp
        : IAuditHistoryParser
    {
        /// <summary>
        /// Static so that the extraction callbacks, which get no reference to the parser, can
        /// append to it; it is shared by all instances and must hold a new builder before
        /// ReadPdfFile runs.
        /// </summary>
        public static StringBuilder _pdfFileResult;

        private void ReadPdfFile(string filePath)
        {
            // A missing file appends nothing, which leaves no lines, so lines[0] in the caller
            // throws IndexOutOfRangeException.
            if (File.Exists(filePath))
            {
                PdfReader pdfReader = new PdfReader(filePath);
                for (int page = 1; page <= pdfReader.NumberOfPages; page++)
                {
                    // A new strategy and operator table are built for each page; the text they
                    // produce accumulates in _pdfFileResult.
                    ITextExtractionStrategy strategy = new CustomStrategy();

                    Dictionary<string, IContentOperator> operators = new Dictionary<string, IContentOperator>();
                    // Registering EMC replaces the end-of-marked-content handling for this
                    // extraction, so each marked block ends with a line break in the builder.
                    operators.Add("EMC", new CustomEndMarkedContent());

                    var currentText = PdfTextExtractor.GetTextFromPage(pdfReader, page, strategy, operators);
                    currentText = Encoding.UTF8.GetString(Encoding.Convert(Encoding.Default, Encoding.UTF8, Encoding.Default.GetBytes(currentText)));

                }
                pdfReader.Close();
            }
        }
        private string[] ReadPdfFileLines(string filePath)
        {
            ReadPdfFile(filePath);

            // Commas are removed first so they cannot add fields once the pieces are joined with
            // commas; empty pieces between CR and LF are dropped.
            var arr = _pdfFileResult.ToString().Replace(",", "")
                .Split(new[] { '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

            // The captured counter increases once per piece in order, so pieces 0 to 8 form row 0
            // and pieces 9 to 17 form row 1; 20 pieces give two full rows and a last row of 2
            // fields.
            var index = 0;
            const int columns = 9;

            return arr.GroupBy(x => index++ / columns)
                .Select(x => x.ToArray())
                .Select(x => string.Join(",", x))
                .ToArray();

        }
        public AuditHistoryResult ParseFile(string filePath)
        {
            // Reset before reading, because the extraction callbacks only ever append.
            _pdfFileResult = new StringBuilder();
            var result = new AuditHistoryResult();

            // The first row is the CSV header and is read by CsvHelper as such.
            var lines = ReadPdfFileLines(filePath);
            result.PokerRoom = GetPokerRoom();
            result.Language = GetLanguage(lines[0]);
            result.ScreenName = GetScreenName(filePath);
            result.Records = ConvertRecords(GetPartyPokerRecords(lines, result.Language));
            // An empty record list is rejected here, which also keeps GetDatesRange from calling
            // Min on an empty list.
            if (result.Records.Count == 0)
                throw new Exception("Ok error, no records in the file.");

            result.DatesRange = GetDatesRange(result.Records);
            return result;
        }

        /// <summary>
        /// Same extraction as ParseFile, but returns the mapped rows before filtering and
        /// conversion.
        /// </summary>
        public List<PartyPokerAuditRecordMap> ParseFileOriginal(string filePath)
        {
            _pdfFileResult = new StringBuilder();
            var lines = ReadPdfFileLines(filePath);

            return GetPartyPokerRecords(lines, GetLanguage(lines[0]));
        }

        public AuditPokerRoom GetPokerRoom(string filePath)
        {
            return GetPokerRoom();
        }

        public string GetScreenName(string filePath)
        {
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // Drops the first six characters of the name without extension: audit_Hero.pdf becomes
            // audit_Hero, giving Hero. Names shorter than six characters throw
            // ArgumentOutOfRangeException.
            return fileName.Substring(6);
        }

        private AuditPokerRoom GetPokerRoom()
        {
            return AuditPokerRoom.PartyPoker;
        }

        private AuditLanguage GetLanguage(string line)
        {
            // The line argument is ignored; every PDF is treated as English.
            return AuditLanguage.EN_EN;
        }

        private DateTime[] GetDatesRange(List<AuditRecordMap> records)
        {
            // Earliest and latest record time, in that order; ParseFile guarantees at least one
            // record.
            return new[] { records.Min(x => x.DateTime), records.Max(x => x.DateTime) };
        }

        private List<AuditRecordMap> ConvertRecords(List<PartyPokerAuditRecordMap> records)
        {
            var result = new List<AuditRecordMap>();
            // Rows without a TableId are skipped, and only transactions containing Sit & Go Hero
            // SE are converted; every other row produces nothing.
            foreach (var rec in records.Where(x => x.TableId != null))
            {
                if (rec.Transaction.Contains("Sit & Go Hero SE"))
                {
                    // Taken To is checked first, so text containing both phrases counts as a
                    // registration. The buy-in is stored negated: a GameBalance.Amount of 10
                    // becomes -10.
                    if (rec.Transaction.Contains("Taken To"))
                    {
                        result.Add(new AuditRecordMap()
                        {
                            Number = rec.TableId,
                            DateTime = rec.DateTime,
                            Amount = (rec.GameBalance.Amount) * (-1.0m),
                            FullTextDescription = rec.FullText,

                            Action = PartyPokerRecordConvention.TournamentRegistration,
                            TournDescription = PartyPokerRecordConvention.GetTournamentDescription(),
                            Game = PartyPokerRecordConvention.GetGameDescription(rec.Transaction),
                            AccountCurrency = "USD"

                        });
                    }
                    else if (rec.Transaction.Contains("Taken From"))
                    {
                        // Every Taken From row yields a completion record with a zero amount.
                        result.Add(new AuditRecordMap()
                        {
                            Amount = 0.0M,
                            Number = rec.TableId,
                            DateTime = rec.DateTime,
                            FullTextDescription = rec.FullText,

                            Action = PartyPokerRecordConvention.TournamentComplete,
                            TournDescription = PartyPokerRecordConvention.GetTournamentDescription(),
                            Game = PartyPokerRecordConvention.GetGameDescription(rec.Transaction),
                            AccountCurrency = "USD"

                        });
                        // A positive balance adds a second, won record with that amount, so a
                        // payout of 30 gives a completion at 0 and a win at 30; zero or negative
                        // adds nothing.
                        if (rec.GameBalance.Amount > 0.0M)
                        {
                            result.Add(new AuditRecordMap()
                            {
                                Number = rec.TableId,
                                DateTime = rec.DateTime,
                                Amount = (rec.GameBalance.Amount),
                                FullTextDescription = rec.FullText,

                                Action = PartyPokerRecordConvention.TournamentWon,
                                TournDescription = PartyPokerRecordConvention.GetTournamentDescription(),
                                Game = PartyPokerRecordConvention.GetGameDescription(rec.Transaction),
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

            // The rows are rejoined into one text so CsvReader can parse them, with the first row
            // as the header.
            using (TextReader reader = new StringReader(string.Join(Environment.NewLine, lines)))
            {
                var csv = new CsvReader(reader);
                csv.Configuration.HasHeaderRecord = true;

                csv.Configuration.CultureInfo = GetProvider(lang);
                csv.Configuration.RegisterClassMap<PartyPokerAuditRecordPdfMap>();

                try
                {
                    while (csv.Read())
                    {
                        var rec = csv.GetRecord<PartyPokerAuditRecordMap>();
                        // The raw CSV row text is kept on each record and later copied to
                        // FullTextDescription.
                        rec.FullText = csv.Parser.Context.RawRecord;

                        result.Add(rec);
                    }
                }
                catch (Exception ex)
                {
                    // Any read or mapping error stops the whole parse and is rethrown with the
                    // CsvHelper message prefixed and the original as the inner exception.
                    throw new Exception("CsvReader exception: " + ex.Message, ex);
                }

            }
            return result;
        }

        private CultureInfo GetProvider(AuditLanguage lang)
        {
            // Clone of the invariant culture with one pattern set for the short-date format
            // character; the lang argument is ignored. MMM expects an abbreviated English month
            // name, and hh is a 12-hour clock.
            CultureInfo customCulture = (CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            DateTimeFormatInfo dtfi = new DateTimeFormatInfo();
            dtfi.SetAllDateTimePatterns(new[] { "dd-MMM-yyyy hh:mm:ss" }, 'd');


            customCulture.DateTimeFormat = dtfi;

            return customCulture;
        }
    }

    /// <summary>
    /// Extraction strategy that also copies every text chunk into
    /// PartyPokerAuditHistoryParserPdfImp._pdfFileResult, which must be non-null while it runs.
    /// </summary>
    public class CustomStrategy : SimpleTextExtractionStrategy
    {
        public override void RenderText(TextRenderInfo renderInfo)
        {
            base.RenderText(renderInfo);
            string text = renderInfo.GetText();
            // Chunks are appended with no separator; line breaks come only from
            // CustomEndMarkedContent.
            PartyPokerAuditHistoryParserPdfImp._pdfFileResult.Append(text);
        }
    }

    /// <summary>
    /// Content operator registered for EMC in ReadPdfFile; it ignores its arguments and only
    /// appends a line break to the shared builder.
    /// </summary>
    public class CustomEndMarkedContent : IContentOperator
    {

        public void Invoke(PdfContentStreamProcessor processor, PdfLiteral oper, List<PdfObject> operands)
        {
            PartyPokerAuditHistoryParserPdfImp._pdfFileResult.AppendLine();
        }
    }
}
