/*
 * Imports poker data into the database through IUnitOfWork: hand-history files, audit-history
 * files, and tournament, audit-record and log lists received by a service. Each file or list
 * import is recorded as a DataImportLog holding a status, a flattened text log and the full
 * exception texts. The file imports parse first, then save, retrying concurrency and
 * change-tracker failures, then move the file to a success or error directory and finally write
 * the log. Audit history is saved as description rows, then AuditRecords, then Tournaments derived
 * from those records, and finally a merged AuditDateRange coverage row. Every tournament source is
 * turned into Tournament entities by a GetTournaments overload and handed to SaveTournamentsCore,
 * which inserts unseen numbers and merges known ones through UpdateTournament.
 */
using AutoMapper;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport;
using DaldaFen.AldaRex.CRM.Domain.Ex.IPoker;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.GGPokerok;
using DaldaFen.AldaRex.DLL.CalroVel;
using DaldaFen.AldaRex.DLL.Tools;
using DaldaFen.AldaRex.DLL.Tools.HandHistoryEx;
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using HandHistories.Objects.Hand;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class DataImportFacade
    {
        /// <summary>
        /// Attempts allowed when a save hits a concurrency or change-tracker error. The counter is
        /// raised before the comparison, so the tenth such failure ends the loop and records the
        /// error, after nine sleeps.
        /// </summary>
        private const int _dbRetriesCount = 10;
        /// <summary>
        /// Pause between retries, one minute. Thread.Sleep blocks the importing thread, so a file
        /// that fails all ten attempts holds it for about nine minutes.
        /// </summary>
        private const int _dbDelayMilliseconds = 60000;

        #region Audit History

        /// <summary>
        /// Order matters here. New descriptions must be committed before records are converted,
        /// because conversion looks them up by name. The coverage end comes from the newest record,
        /// or from toDate when there are no records.
        /// </summary>
        private List<AuditRecord> SaveAuditHistoryCore(string scrName, PokerRoomEnum pokerRoom,
            List<AuditRecordMap> auditRecordMaps, DateTime fromDate, DateTime toDate, LanguageEnum lang, 
            Func<string, PokerRoomEnum, List<AuditRecord>, string> saveTournamentsInjected,
            IUnitOfWork unitOfWork, out string message)
        {
            // Empty actions must be rejected first: they are skipped when description rows are
            // added, so ConvertAuditRecordMaps, which looks actions up with First, would otherwise
            // throw a bare InvalidOperationException instead of this clear message.
            this.ValidateAuditRecordsMaps(auditRecordMaps);

            List<AuditRecord> records = new List<AuditRecord>();

            // Throws before anything is written if the name and room pair is unknown; only the
            // current Name is matched here, not the OldName columns.
            int scrNameId = this.GetScreenNameId(scrName, pokerRoom, unitOfWork);
            // Calls Complete itself, so description rows added here stay in the database even if
            // conversion, currency mapping or the record save below throws.
            this.UpdateAuditHistorySubTables(auditRecordMaps, lang, unitOfWork);
            records = this.ConvertAuditRecordMaps(scrNameId, auditRecordMaps, unitOfWork);
            // The returned list holds the newly inserted records followed by the matching records
            // already stored, so later steps see the whole batch and not only the new part.
            records = this.SaveAndUpdateAuditRecords(scrNameId, records, unitOfWork, out message);

            message = message + Environment.NewLine;
            // A null callback, as passed by ServiceAuditRecordsList, adds nothing, leaving the
            // message ending in a bare line break. The callback receives new and already stored
            // records alike.
            message = message + (saveTournamentsInjected?.Invoke(scrName, pokerRoom, records) ?? string.Empty);

            this.UpdateAuditHistoryCoverage(scrNameId, fromDate, records.Count == 0 ? toDate : records.Max(x => x.DateTime), unitOfWork);

            return records;
        }

        /// <summary>
        /// Wraps the core in a fresh UnitOfWork over a new SchoolDBContext that is disposed on
        /// return, so each retry from AuditHistoryFile starts with an empty change tracker and no
        /// entities left over from a failed attempt.
        /// </summary>
        private List<AuditRecord> SaveAuditHistoryCore(string scrName, PokerRoomEnum pokerRoom,
            List<AuditRecordMap> auditRecordMaps, DateTime fromDate, DateTime toDate, LanguageEnum lang,
            Func<string, PokerRoomEnum, List<AuditRecord>, string> saveTournamentsInjected, out string message)
        {
            List<AuditRecord> records = new List<AuditRecord>();

            using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                records = this.SaveAuditHistoryCore(scrName, pokerRoom, auditRecordMaps, fromDate, toDate, lang, saveTournamentsInjected, unitOfWork, out message);
            }

            return records;
        }

        private int GetScreenNameId(string scrName, PokerRoomEnum pokerRoom, IUnitOfWork unitOfWork)
        {
            // FirstOrDefault with a throw expression: a missing screen name becomes a plain
            // Exception naming both the name and the room.
            ScreenName scrNameDomain = unitOfWork.ScreenNames.FirstOrDefault(x => x.Name == scrName && x.PokerRoom == pokerRoom)
                ?? throw new Exception(string.Format("Screen name {0} ({1}) doesn't exist in database.", scrName, pokerRoom));
            return scrNameDomain.Id;
        }

        private void UpdateAuditHistorySubTables(List<AuditRecordMap> maps, LanguageEnum lang, IUnitOfWork unitOfWork)
        {
            // Each description table is loaded in full and compared in memory, so the cost grows
            // with table size rather than with the size of the import.
            List<AuditGameDescription> dbGameDescriptions = unitOfWork.AuditGameDescriptions.GetAll().ToList();
            List<AuditActionDescription> dbActionDescriptions = unitOfWork.AuditActionDescriptions.GetAll().ToList();
            List<AuditCashTableDescription> dbCashTableDescriptions = unitOfWork.AuditCashTableDescriptions.GetAll().ToList();
            List<AuditTournDescription> dbTournDescriptions = unitOfWork.AuditTournDescriptions.GetAll().ToList();

            // Grouping on the text yields each distinct value once; null and empty values are
            // dropped so no blank description rows are created.
            List<string> gameDistinctList = maps.Where(x => !string.IsNullOrEmpty(x.Game)).GroupBy(x => x.Game).Select(x => x.Key).ToList();
            List<string> actionDistinctList = maps.Where(x => !string.IsNullOrEmpty(x.Action)).GroupBy(x => x.Action).Select(x => x.Key).ToList();
            List<string> tournDistinctList = maps.Where(x => !string.IsNullOrEmpty(x.TournDescription)).GroupBy(x => x.TournDescription).Select(x => x.Key).ToList();
            List<string> cashTableDistinctList = maps.Where(x => !string.IsNullOrEmpty(x.CashTableDescription)).GroupBy(x => x.CashTableDescription).Select(x => x.Key).ToList();

            // The existence check is an in-memory ordinal == comparison, so a name that differs
            // only in letter case or spacing becomes a new row.
            List<AuditGameDescription> newGameDescriptions = gameDistinctList.Where(x => !dbGameDescriptions.Any(z => z.Name == x)).Select(x => new AuditGameDescription() { Name = x }).ToList();
            if (newGameDescriptions.Count > 0)
            {
                // Captures the prize-pool and rake parts of a trailing "Buy-In:a/b" text, each as
                // digits, one character, digits.
                Regex buyinRegex = new Regex("Buy-In:(\\d+.\\d+)\\/(\\d+.\\d+)$", RegexOptions.Compiled);
                foreach (AuditGameDescription x in newGameDescriptions)
                {
                    if (x.Name.Contains("Buy-In:"))
                    {
                        try
                        {
                            // Normalises before matching. For "Buy-In: 1,234.56/0,10": commas
                            // become dots giving "Buy-In: 1.234.56/0.10", spaces go giving
                            // "Buy-In:1.234.56/0.10", then the loop removes leading dots until
                            // only two remain, giving "Buy-In:1234.56/0.10".
                            string desc = x.Name.Replace(',', '.');
                            desc = desc.Replace(" ", "");
                            while (desc.Count(c => c == '.') > 2)
                            {
                                desc = desc.Remove(desc.IndexOf('.'), 1);
                            }
                            // With the example above, group 1 is "1234.56" and group 2 is "0.10",
                            // parsed with the invariant culture. If the pattern does not match,
                            // both groups are empty strings and decimal.Parse throws
                            // FormatException.
                            GroupCollection matches = buyinRegex.Match(desc).Groups;
                            x.BuyinPrizePoolValue = decimal.Parse(matches[1].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            x.BuyinRakeValue = decimal.Parse(matches[2].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception e)
                        {
                            // Any parse failure aborts the whole call before AddRange or Complete,
                            // so none of the four description kinds is saved for this batch.
                            throw new Exception("Not expected game description format.", e);
                        }
                    }
                }
                unitOfWork.AuditGameDescriptions.AddRange(newGameDescriptions);
            }

            // Only new action rows get the import's language; existing rows keep whatever language
            // they were first stored with.
            List<AuditActionDescription> newActionDescriptions = actionDistinctList.Where(x => !dbActionDescriptions.Any(z => z.Name == x)).Select(x => new AuditActionDescription() { Name = x, Language = lang }).ToList();
            if (newActionDescriptions.Count > 0)
            {
                unitOfWork.AuditActionDescriptions.AddRange(newActionDescriptions);
            }

            // A name containing one of the three heads-up markers is flagged HeadsUp and gets a
            // currency from the first of $, € or £ found, checked in that order; every other name
            // gets Flags None and a null currency. Rows added here are therefore never flagged
            // SpinAndGo.
            List<AuditTournDescription> newTournDescriptions = tournDistinctList.Where(x => !dbTournDescriptions.Any(z => z.Name == x)).Select(x => new AuditTournDescription() { Name = x, Flags = (x.Contains("[HU 2 Players]") || x.Contains("[HU Turbo 2 Players") || x.Contains("[HU Hyper-Turbo 2 Players]")) ? TournamentFlagEnum.HeadsUp : TournamentFlagEnum.None, BuyInCurrency =  (x.Contains("[HU 2 Players]") || x.Contains("[HU Turbo 2 Players") || x.Contains("[HU Hyper-Turbo 2 Players]")) ? (x.Contains('$') ? CurrencyEnum.USD : (x.Contains('€') ? CurrencyEnum.EUR : (x.Contains('£') ? CurrencyEnum.GBP : (CurrencyEnum?)null))) : (CurrencyEnum?)null }).ToList();
            if(newTournDescriptions.Count > 0)
            {
                unitOfWork.AuditTournDescriptions.AddRange(newTournDescriptions);
            }

            List<AuditCashTableDescription> newCashTblDescriptions = cashTableDistinctList.Where(x => !dbCashTableDescriptions.Any(z => z.Name == x)).Select(x => new AuditCashTableDescription() { Name = x }).ToList();
            if(newCashTblDescriptions.Count > 0)
            {
                unitOfWork.AuditCashTableDescriptions.AddRange(newCashTblDescriptions);
            }

            // One Complete commits all four description kinds together, so later lookups by name
            // find them with database Ids assigned.
            unitOfWork.Complete();
        }

        /// <summary>
        /// Convenience overload that opens and disposes its own UnitOfWork; used by the
        /// tournament-based coverage update.
        /// </summary>
        public void UpdateAuditHistoryCoverage(int scrNameId, DateTime fromDate, DateTime toDate)
        {
            using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                this.UpdateAuditHistoryCoverage(scrNameId, fromDate, toDate, unitOfWork);
            }
        }

        public void UpdateAuditHistoryCoverage(int scrNameId, DateTime fromDate, DateTime toDate, IUnitOfWork unitOfWork)
        {
            // DateRangesFullOverlap and DateRangesRightOverlap reject ranges whose begin is not
            // before their end, so a single-instant range, such as one audit record at 12:00, is
            // widened to 12:00 to 12:00.001. A fromDate later than toDate is not adjusted and
            // makes the merge pass throw once another range exists.
            if (fromDate == toDate)
            {
                toDate = toDate.AddMilliseconds(1);
            }
            AuditDateRange newAuditRange = new AuditDateRange()
            {
                ScreenNameId = scrNameId,
                BeginDate = fromDate,
                EndDate = toDate
            };
            // The new range is committed first so that GetScreenNameRanges returns it together
            // with the stored ranges for merging.
            unitOfWork.AuditDateRanges.Add(newAuditRange);
            unitOfWork.Complete();
            this.UpdateAuditHistoryCoverage(scrNameId, unitOfWork);
        }

        /// <summary>
        /// Merges a screen name's stored ranges until none overlap. Each pass reloads the ranges,
        /// applies the first containment or right overlap found, commits, and starts again.
        /// Example: [1,5], [4,8], [6,7] becomes [1,8] and [6,7] in pass one, [1,8] in pass two, and
        /// pass three finds nothing and stops.
        /// </summary>
        public void UpdateAuditHistoryCoverage(int scrNameId, IUnitOfWork unitOfWork)
        {
            bool updatesFound;
            do
            {
                updatesFound = false;
                List<AuditDateRange> ranges = unitOfWork.AuditDateRanges.GetScreenNameRanges(scrNameId).ToList();
                for (int i = 0; i < ranges.Count; i++)
                {
                    for (int j = i + 1; j < ranges.Count; j++)
                    {
                        // Both orders of each pair are tested below, because the overlap helpers
                        // are one-directional.
                        AuditDateRange x = ranges[i];
                        AuditDateRange z = ranges[j];
                        if (this.DateRangesFullOverlap(x.BeginDate, x.EndDate, z.BeginDate, z.EndDate))
                        {
                            // The contained range is deleted; the containing range is left
                            // unchanged. Equal ranges fall into this branch, so one of two
                            // duplicates is removed.
                            unitOfWork.AuditDateRanges.Remove(z);
                            updatesFound = true;
                            // Breaking after a change matters: the local list still holds the
                            // removed entity and the old end date, so it must be reloaded before
                            // more comparisons.
                            break;
                        }
                        else if (this.DateRangesFullOverlap(z.BeginDate, z.EndDate, x.BeginDate, x.EndDate))
                        {
                            unitOfWork.AuditDateRanges.Remove(x);
                            updatesFound = true;
                            break;
                        }
                        else if (this.DateRangesRightOverlap(x.BeginDate, x.EndDate, z.BeginDate, z.EndDate))
                        {
                            // Touching ranges count as overlap here, so [1,5] and [5,9] become a
                            // single [1,9].
                            x.EndDate = z.EndDate;
                            unitOfWork.AuditDateRanges.Remove(z);
                            updatesFound = true;
                            break;
                        }
                        else if (this.DateRangesRightOverlap(z.BeginDate, z.EndDate, x.BeginDate, x.EndDate))
                        {
                            z.EndDate = x.EndDate;
                            unitOfWork.AuditDateRanges.Remove(x);
                            updatesFound = true;
                            break;
                        }
                    }
                    if (updatesFound)
                    {
                        break;
                    }
                }
                // A pass with no change exits without calling Complete, since nothing is pending.
                if (!updatesFound)
                {
                    break;
                }
                unitOfWork.Complete();
            }
            while (updatesFound);
        }


        private List<AuditRecord> SaveAndUpdateAuditRecords(int scrNameId, List<AuditRecord> records, IUnitOfWork unitOfWork, out string message)
        {
            List<AuditRecord> result = new List<AuditRecord>();
            List<AuditRecord> matched = new List<AuditRecord>();
            if (records.Count == 0)
            {
                message = $"audit: total {records.Count}, new {result.Count}";
                return result;
            }
            // Stored records are searched over whole days, from midnight of the earliest record's
            // date to midnight after the latest one. Records at 23:10 on day D and 01:00 on day
            // D+1 search from D 00:00 to D+2 00:00.
            DateTime dbSearchFrom = records.Min(x => x.DateTime).Date;
            DateTime dbSearchTo = records.Max(x => x.DateTime).Date.AddDays(1);
            // Loaded without tracking, so matched rows are never re-saved by the Complete below.
            List<AuditRecord> dbRecords = unitOfWork.AuditRecords.GetRecordsAsNoTracking(scrNameId, dbSearchFrom, dbSearchTo).ToList();
            foreach (AuditRecord z in records)
            {
                // A record counts as already stored when all seven listed fields are equal;
                // currency, cash-table description, text and the other accrued values are not
                // compared.
                AuditRecord dbRecord = dbRecords.FirstOrDefault(x => x.Number == z.Number && x.Amount == z.Amount && x.DateTime == z.DateTime 
                && x.AccruedStarsCoin == z.AccruedStarsCoin && x.ActionDescriptionId == z.ActionDescriptionId && x.TournamentDescriptionId == z.TournamentDescriptionId 
                    && x.GameDescriptionId == z.GameDescriptionId);
                if (dbRecord == null)
                {
                    result.Add(z);
                }
                else
                {
                    string s1 = dbRecord.ActionDescription.ToString();
                    string s2 = dbRecord.TournamentDescription?.ToString();
                    string s3 = dbRecord.GameDescription?.ToString();
                    matched.Add(dbRecord);
                }
            }
            // Only unmatched records are inserted. The message counts are taken before the matched
            // records are appended, so "new" reports insertions only.
            unitOfWork.AuditRecords.AddRange(result);
            unitOfWork.Complete();
            message = $"audit: total {records.Count}, new {result.Count}";
            result.AddRange(matched);

            return result;
        }

        /// <summary>
        /// Runs after the description rows are committed, so every non-empty name resolves to a
        /// stored row with an Id.
        /// </summary>
        private List<AuditRecord> ConvertAuditRecordMaps(int scrNameId, List<AuditRecordMap> maps, IUnitOfWork unitOfWork)
        {
            List<AuditRecord> result = new List<AuditRecord>();

            List<AuditGameDescription> dbGameDescriptions = unitOfWork.AuditGameDescriptions.GetAll().ToList();
            List<AuditActionDescription> dbActionDescriptions = unitOfWork.AuditActionDescriptions.GetAll().ToList();
            List<AuditTournDescription> dbTournDescriptions = unitOfWork.AuditTournDescriptions.GetAll().ToList();
            List<AuditCashTableDescription> dbCashTableDescriptions = unitOfWork.AuditCashTableDescriptions.GetAll().ToList();

            foreach (AuditRecordMap z in maps)
            {
                AuditRecord newRecord = new AuditRecord()
                {
                    Number = z.Number,
                    Amount = z.Amount,
                    DateTime = z.DateTime,
                    AccruedTMoney = z.AccruedTMoney,
                    AccruedStarsCoin = z.AccruedStarsCoin,
                    StarsCoinBalance = z.StarsCoinBalance,
                    ScreenNameId = scrNameId
                };

                // Throws for any code outside the five supported ones; by then the description
                // rows are already committed.
                newRecord.Currency = this.CurrencyFromTextToDomain(z.AccountCurrency);
                newRecord.FullTextDescription = z.FullTextDescription;

                // First is safe here only because empty actions were rejected up front and every
                // distinct action was inserted. Game, tournament and cash-table names may be
                // missing, in which case both the reference and its Id stay null.
                newRecord.ActionDescription = dbActionDescriptions.First(x => x.Name == z.Action);
                newRecord.GameDescription = dbGameDescriptions.FirstOrDefault(x => x.Name == z.Game);
                newRecord.TournamentDescription = dbTournDescriptions.FirstOrDefault(x => x.Name == z.TournDescription);
                newRecord.CashTableDescription = dbCashTableDescriptions.FirstOrDefault(x => x.Name == z.CashTableDescription);
                newRecord.ActionDescriptionId = dbActionDescriptions.First(x => x.Name == z.Action).Id;
                newRecord.GameDescriptionId = dbGameDescriptions.FirstOrDefault(x => x.Name == z.Game)?.Id;
                newRecord.TournamentDescriptionId = dbTournDescriptions.FirstOrDefault(x => x.Name == z.TournDescription)?.Id;
                newRecord.CashTableDescriptionId = dbCashTableDescriptions.FirstOrDefault(x => x.Name == z.CashTableDescription)?.Id;

                result.Add(newRecord);
            }

            return result;
        }

        /// <summary>
        /// Rejects the batch when any registration, unregistration or completion record lacks
        /// either its tournament or its game description Id; other action types are not checked.
        /// </summary>
        private void ValidataAuditRecordsBeforeSave(List<AuditRecord> records)
        {
            if (records.Where(x => x.ActionDescription.ActionType == AuditActionTypeEnum.TournamentRegistration || x.ActionDescription.ActionType == AuditActionTypeEnum.TournamentUnregistration || x.ActionDescription.ActionType == AuditActionTypeEnum.TournamentComplete)
                .Where(x => !x.TournamentDescriptionId.HasValue || !x.GameDescriptionId.HasValue).Count() > 0)
            {
                throw new Exception("Pre-save validation audit history records error.");
            }
        }

        private void ValidateAuditRecordsMaps(List<AuditRecordMap> maps)
        {
            // Null and empty count the same here; whitespace-only actions pass this check.
            if (maps.Any(x => string.IsNullOrEmpty(x.Action)))
            {
                throw new Exception("Action description can't be empty.");
            }
        }

        /// <summary>
        /// Matches exact upper-case codes only; "usd" or null fall to the default branch and throw.
        /// </summary>
        private CurrencyEnum CurrencyFromTextToDomain(string currency)
        {
            switch (currency)
            {
                case "USD":
                    return CurrencyEnum.USD;

                case "EUR":
                    return CurrencyEnum.EUR;

                case "GBP":
                    return CurrencyEnum.GBP;

                case "CAD":
                    return CurrencyEnum.CAD;

                case "RON":
                    return CurrencyEnum.RON;

                default:
                    throw new Exception("not supported audit currency " + currency);
            }
        }

        /// <summary>
        /// True when range 1 contains range 2, with shared endpoints allowed: [1,9] contains [1,9]
        /// and [3,9]. Both ranges must have begin strictly before end, otherwise ArgumentException
        /// is thrown.
        /// </summary>
        private bool DateRangesFullOverlap(DateTime dt1_begin, DateTime dt1_end, DateTime dt2_begin, DateTime dt2_end)
        {
            if (dt1_begin >= dt1_end || dt2_begin >= dt2_end)
            {
                throw new ArgumentException("Begin Date can't be equal to or greater then End Date.");
            }

            return dt1_begin <= dt2_begin && dt1_end >= dt2_end;
        }

        /// <summary>
        /// True when range 2 starts inside range 1 or exactly at its end and ends strictly after
        /// it: [1,5] and [4,8] match, [1,5] and [5,9] match, [1,5] and [2,5] do not, since that is
        /// full containment.
        /// </summary>
        private bool DateRangesRightOverlap(DateTime dt1_begin, DateTime dt1_end, DateTime dt2_begin, DateTime dt2_end)
        {
            if (dt1_begin >= dt1_end || dt2_begin >= dt2_end)
            {
                throw new ArgumentException("Begin Date can't be equal to or greater then End Date.");
            }

            return dt1_begin <= dt2_begin && dt1_end >= dt2_begin && dt1_end < dt2_end;
        }

        #endregion Audit History

        #region Hand History

        /// <summary>
        /// Loads the room's tournament descriptions and the screen name in two short-lived
        /// contexts. It then requires exactly one screen name match, keeps hands whose hero matches
        /// that screen name, that are valid and that have a known description, and drops repeated
        /// HandIds within each hero and tournament group.
        /// </summary>
        public static List<HandHistory> FilterOutHandHistory(List<HandHistory> hands, string scrName, PokerRoomEnum pokerRoom)
        {
            List<TournamentDescription> tourns = null;
            using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                tourns = unitOfWork.TournDescriptions.GetTournamentDescriptions(pokerRoom, fetchNestedObjects: true).ToList();
            }

            List<ScreenName> screenNames = null;
            using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                screenNames = unitOfWork.ScreenNames.GetScreenNames(scrName, pokerRoom).ToList();
            }
            // Zero or several matches both throw, and the message reports the count found.
            if (screenNames.Count != 1)
            {
                throw new Exception($"Failed to find single screen name for {scrName}: {screenNames.Count}");
            }
            ScreenName screenName = screenNames.First();

            hands = hands.Where(x => !string.IsNullOrWhiteSpace(x.Hero?.PlayerName)
                 && screenName.HasName(x.Hero?.PlayerName)).ToList();
            hands = hands.Where(x => x.IsValid() 
                && x.FindDescription(screenName.PokerRoom, screenName.PokerRoomReservation, tourns) != null).ToList();
            // Hero is non-null here because the first filter required a player name. DistinctBy
            // keeps the first hand seen for each HandId, and groups come out in order of first
            // appearance.
            hands = hands.GroupBy(x => new { x.Hero.PlayerName, x.TournamentId })
                .Select(x => x.DistinctBy(z => z.HandId))
                .SelectMany(x => x).ToList();

            return hands;
        }

        /// <summary>
        /// The file flow is parse, save with retries, move, then write the log. Cancellation is
        /// observed only through OperationCanceledException thrown by the callees. A missing file
        /// makes FileInfo.Length throw before any try block, so no import log is written for it.
        /// </summary>
        public DataImportLog HandHistoryFile(string filePath, string successDirectory, string errorDirectory, 
            DataImportSourceEnum source, string defaultScreenName, SaveTournamentMode saveMode, CancellationToken token)
        {
            StringBuilder log = new StringBuilder();
            List<ParserHand> hands = null;
            List<Exception> errors = new List<Exception>();
            DataImportLog importLog = new DataImportLog()
            {
                DateTime = DateTime.UtcNow,
                FileName = new FileInfo(filePath).Name,
                FileLength = new FileInfo(filePath).Length,
                DataImportType = DataImportTypeEnum.HandHistoryFile,
                DataImportSource = source
            };

            try
            {
                List<long?> tournsWithNoSummary = null;

                try
                {
                    // The parser may itself add errors and log lines through the ref arguments,
                    // and fills tournsWithNoSummary with the tournaments it could not match to a
                    // summary.
                    hands = HandHistoryImportStrategy.Create(filePath, null).ParseHandHistoryAndCalculate(default(PokerTrackerEnum), out tournsWithNoSummary, ref errors, ref importLog, ref log, defaultScreenName);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception err)
                {
                    // Flattens a multi-line message onto one line. Splitting on each CR and LF
                    // character separately turns "a\r\nb" into "a", "" and "b", which join to "a
                    // b".
                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                    log.AppendLine("error: " + errStr);
                    errors.Add(err);
                }

                // Saving proceeds when parsing was clean, or when the only error is an
                // AggregateErrorHandsException (&& binds tighter than ||). In the second case
                // errors is non-empty, so the file still goes to the error directory even if the
                // save succeeds.
                if (errors.Count == 0 || errors.Count == 1 && errors.First() is AggregateErrorHandsException)
                {
                    int retryCounter = 0; 
                    bool saveSuccess = false;
                    while (!saveSuccess)
                    {
                        try
                        {
                            // Tournaments listed as having no summary are built with Reliable
                            // false; all others get null, which GetTournaments treats as not
                            // unreliable.
                            List<ParserTournament> tournaments =
                                hands.GroupBy(x => x.Hand.TournamentId)
                                    .Select(
                                        x =>
                                            new ParserTournament(x.ToList(),
                                                (!tournsWithNoSummary.Contains(x.Key) ? null : (bool?)false))).ToList();

                            string message = null;

                            // The save commits batch by batch, so a retry after a partial failure
                            // finds the earlier batches as existing tournaments and merges them
                            // instead of inserting them again.
                            List<string> scrNames = this.SaveTournaments(tournaments, saveMode, out message);

                            importLog.ScreenName = string.Join(", ", scrNames);

                            log.AppendLine(message);
                            saveSuccess = true;
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception err)
                        {
                            // Concurrency and change-tracker failures share one retry counter; the
                            // attempt that reaches the limit is logged as a final error instead of
                            // sleeping.
                            if(err is System.Data.Entity.Infrastructure.DbUpdateConcurrencyException)
                            {
                                saveSuccess = (++retryCounter) >= _dbRetriesCount;
                                log.AppendLine($"concurrency error: {retryCounter}");
                                if (saveSuccess)
                                {
                                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                    log.AppendLine("error: " + errStr);
                                    errors.Add(err);
                                }
                                else
                                {
                                    Thread.Sleep(_dbDelayMilliseconds);
                                }
                            }
                            else if(err.Message?.Contains("IEntityChangeTracker") ?? false)
                            {
                                saveSuccess = (++retryCounter) >= _dbRetriesCount;
                                log.AppendLine($"multiple instances error: {retryCounter}");
                                if (saveSuccess)
                                {
                                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                    log.AppendLine("error: " + errStr);
                                    errors.Add(err);
                                }
                                else
                                {
                                    Thread.Sleep(_dbDelayMilliseconds);
                                }
                            }
                            else
                            {
                                // Any other exception is logged and ends the loop at once with no
                                // retry; saveSuccess here only means stop trying.
                                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                log.AppendLine("error: " + errStr);
                                errors.Add(err);
                                saveSuccess = true;
                            }
                        }
                    }
                }

                try
                {
                    // The destination depends on all errors so far, including parse errors and a
                    // lone aggregate hand error.
                    string successOrErrorDir = errors.Count == 0 ? successDirectory : errorDirectory;
                    StoreFileHelper.MoveFileToStore(filePath, successOrErrorDir, true);
                }
                catch (Exception err)
                {
                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                    log.AppendLine("move error: " + errStr);
                    errors.Add(err);
                }

            }
            catch (OperationCanceledException err)
            {
                // A cancellation skips the file move, so the file stays in place, and the status
                // is fixed at Canceled before the default check below.
                importLog.DataImportStatus = DataImportStatusEnum.Canceled;
                errors.Add(err);
            }

            // Trim removes CR and LF characters only at the ends, such as the line break after the
            // last AppendLine.
            importLog.Details = log.ToString().Trim(Environment.NewLine.ToCharArray());
            // The status is still at its default value unless the cancellation path set it; the
            // outcome then depends only on whether any error was collected.
            if(importLog.DataImportStatus == default(DataImportStatusEnum))
            {
                importLog.DataImportStatus = errors.Count == 0 
                    ? DataImportStatusEnum.Success : DataImportStatusEnum.Error;
            }
            importLog.Errors = errors.Count == 0 ? null : (string.Join(Environment.NewLine, errors.Select(x => x.ToString())));

            try
            {
                // The log is written in its own context so it does not share tracked entities with
                // the import. If this fails, the returned log shows Error and the reason, but it
                // is not stored.
                using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    unitOfWork.DataImportLogs.Add(importLog);
                    unitOfWork.Complete();
                }
            }
            catch (Exception err)
            {
                importLog.DataImportStatus = DataImportStatusEnum.Error;
                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                importLog.Details = importLog.Details + Environment.NewLine + "log error: " + errStr;
            }

            return importLog;
        }

        #endregion Hand History

        #region Audit History

        /// <summary>
        /// Same parse, save, move and log flow as HandHistoryFile, but saving requires zero parse
        /// errors. Each attempt runs the whole audit core, which also saves the tournaments derived
        /// from the records and updates coverage.
        /// </summary>
        public DataImportLog AuditHistoryFile(string filePath, string successDirectory, string errorDirectory, DataImportSourceEnum source, CancellationToken token)
        {
            StringBuilder log = new StringBuilder();
            List<Exception> errors = new List<Exception>();
            DataImportLog importLog = new DataImportLog()
            {
                DateTime = DateTime.UtcNow,
                FileName = new FileInfo(filePath).Name,
                FileLength = new FileInfo(filePath).Length,
                DataImportType = DataImportTypeEnum.AuditHistoryFile,
                DataImportSource = source
            };

            try
            {
                AuditHistoryResult aResult = null;

                try
                {
                    // ParseFile supplies the screen name, room, language, records and a
                    // two-element date range used below as from and to.
                    aResult = AuditHistoryHelper.ParseFile(filePath);
                    importLog.ScreenName = aResult.ScreenName;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception err)
                {
                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                    log.AppendLine("error: " + errStr);
                    errors.Add(err);
                }

                if (errors.Count == 0)
                {
                    int retryCounter = 0;
                    bool saveSuccess = false;
                    while (!saveSuccess)
                    {
                        try
                        {
                            string message = null;

                            // this.SaveTournaments resolves to the private overload taking a name,
                            // a room and audit records, which builds heads-up and spin tournaments
                            // from the records. Descriptions and records committed by a failed
                            // attempt are found as existing on the next one.
                            List<AuditRecord> parsedRecords = this.SaveAuditHistoryCore(aResult.ScreenName, aResult.PokerRoom.ToDomain(), aResult.Records,
                                aResult.DatesRange[0], aResult.DatesRange[1], aResult.Language.ToDomain(), this.SaveTournaments, out message);

                            log.AppendLine(message);
                            saveSuccess = true;
                        }
                        catch (OperationCanceledException)
                        {
                            throw;
                        }
                        catch (Exception err)
                        {
                            if (err is System.Data.Entity.Infrastructure.DbUpdateConcurrencyException)
                            {
                                saveSuccess = (++retryCounter) >= _dbRetriesCount;
                                log.AppendLine($"concurrency error: {retryCounter}");
                                if (saveSuccess)
                                {
                                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                    log.AppendLine("error: " + errStr);
                                    errors.Add(err);
                                }
                                else
                                {
                                    Thread.Sleep(_dbDelayMilliseconds);
                                }
                            }
                            else if (err.Message?.Contains("IEntityChangeTracker") ?? false)
                            {
                                saveSuccess = (++retryCounter) >= _dbRetriesCount;
                                log.AppendLine($"multiple instances error: {retryCounter}");
                                if (saveSuccess)
                                {
                                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                    log.AppendLine("error: " + errStr);
                                    errors.Add(err);
                                }
                                else
                                {
                                    Thread.Sleep(_dbDelayMilliseconds);
                                }
                            }
                            else
                            {
                                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                                log.AppendLine("error: " + errStr);
                                errors.Add(err);
                                saveSuccess = true;
                            }
                        }
                    }
                }

                try
                {
                    string successOrErrorDir = errors.Count == 0 ? successDirectory : errorDirectory;
                    StoreFileHelper.MoveFileToStore(filePath, successOrErrorDir, true);
                }
                catch (Exception err)
                {
                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                    log.AppendLine("error: " + errStr);
                    errors.Add(err);
                }
            }
            catch (OperationCanceledException err)
            {
                importLog.DataImportStatus = DataImportStatusEnum.Canceled;
                errors.Add(err);
            }

            importLog.Details = log.ToString().Trim(Environment.NewLine.ToCharArray());
            if(importLog.DataImportStatus == default(DataImportStatusEnum))
            {
                importLog.DataImportStatus = errors.Count == 0
                    ? DataImportStatusEnum.Success : DataImportStatusEnum.Error;
            }
            importLog.Errors = errors.Count == 0 ? null : (string.Join(Environment.NewLine, errors.Select(x => x.ToString())));

            try
            {
                using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    unitOfWork.DataImportLogs.Add(importLog);
                    unitOfWork.Complete();
                }
            }
            catch (Exception err)
            {
                importLog.DataImportStatus = DataImportStatusEnum.Error;
                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                importLog.Details = importLog.Details + Environment.NewLine + "log error: " + errStr;
            }

            return importLog;
        }
        #endregion Audit History


        #region Service Tournaments

        /// <summary>
        /// Saves tournaments sent by a service in the caller's unit of work, with one attempt and
        /// no retry. The source is HTVerified only when every tournament is CRMSystem-verified; an
        /// empty list also counts as HTVerified, since All is true for no elements.
        /// </summary>
        public DataImportLog ServiceTournamentsList(TournamentListDTO list, bool notLiveTrackMode, IUnitOfWork unitOfWork, IMapper mapper)
        {
            StringBuilder log = new StringBuilder();

            DataImportLog importLog = new DataImportLog()
            {
                DateTime = DateTime.UtcNow,
                DataImportType = DataImportTypeEnum.HandHistoryFile,
                DataImportSource = list.Tournaments.All(x => x.HandHistoryVerification == ImportDataSource.CRMSystem) ? 
                    DataImportSourceEnum.HTVerified : DataImportSourceEnum.HTManual
            };
            
            try
            {
                string logMessage = null;
                // In notLiveTrackMode this also raises audit verification on some of the DTOs in
                // place and may update audit coverage.
                List<string> scrNames = this.SaveTournaments(list.Tournaments, notLiveTrackMode, unitOfWork, mapper, out logMessage);
                importLog.ScreenName = string.Join(", ", scrNames);

                log.AppendLine(logMessage);

                importLog.DataImportStatus = DataImportStatusEnum.Success;
            }
            catch(Exception err)
            {
                importLog.Errors = err.ToString();
                importLog.DataImportStatus = DataImportStatusEnum.Error;
                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                log.AppendLine("error: " + errStr);
            }

            importLog.Details = log.ToString().Trim(Environment.NewLine.ToCharArray());

            // The import log is persisted only in notLiveTrackMode; otherwise it is returned to
            // the caller unsaved.
            if (notLiveTrackMode)
            {
                try
                {
                    unitOfWork.DataImportLogs.Add(importLog);
                    unitOfWork.Complete();
                }
                catch (Exception err)
                {
                    importLog.DataImportStatus = DataImportStatusEnum.Error;
                    string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                    importLog.Details = importLog.Details + Environment.NewLine + "error: " + errStr;
                }
            }
            return importLog;
        }
        #endregion Service Tournaments

        #region Service Stream Logs

        public void SaveHyperTrackerStreamLogs(StreamLogListDTO list, IUnitOfWork unitOfWork, IMapper mapper)
        {
            // Each DTO is mapped on its own and all logs are committed in one Complete, so a
            // failing row stops the whole list.
            List<HyperTrackerStreamLog> loggs = list.Logs.Select(x => mapper.Map<StreamLogDTO, HyperTrackerStreamLog>(x)).ToList();
            unitOfWork.HyperTrackerStreamLogs.AddRange(loggs);
            unitOfWork.Complete();
        }

        /// <summary>
        /// Same as the synchronous version, but the commit is awaited through CompleteAsync.
        /// </summary>
        public async Task SaveHyperTrackerStreamLogsAsync(StreamLogListDTO list, IUnitOfWork unitOfWork, IMapper mapper)
        {
            List<HyperTrackerStreamLog> loggs = list.Logs.Select(x => mapper.Map<StreamLogDTO, HyperTrackerStreamLog>(x)).ToList();
            unitOfWork.HyperTrackerStreamLogs.AddRange(loggs);
            await unitOfWork.CompleteAsync();
        }

        public void SaveClientActionLog(LogDTO log, IUnitOfWork unitOfWork, IMapper mapper)
        {
            // Maps and commits one client log entry immediately.
            HyperTrackerLog hLog = mapper.Map<LogDTO, HyperTrackerLog>(log);
            unitOfWork.HyperTrackerLogs.Add(hLog);
            unitOfWork.Complete();
        }

        public async Task SaveClientActionLogAsync(LogDTO log, IUnitOfWork unitOfWork, IMapper mapper)
        {
            HyperTrackerLog hLog = mapper.Map<LogDTO, HyperTrackerLog>(log);
            unitOfWork.HyperTrackerLogs.Add(hLog);
            await unitOfWork.CompleteAsync();
        }
        #endregion Service Stream Logs

        #region Service Audit Records

        /// <summary>
        /// Saves audit maps sent by a service, using the caller's unit of work for both the records
        /// and the import log. English is passed as the language, and no tournament callback is
        /// given, so no tournaments are derived from these records.
        /// </summary>
        public DataImportLog ServiceAuditRecordsList(AuditRecordMapListDTO list, IUnitOfWork unitOfWork, IMapper mapper)
        {
            StringBuilder log = new StringBuilder();
            List<Exception> errors = new List<Exception>();

            DataImportLog importLog = new DataImportLog()
            {
                DateTime = DateTime.UtcNow,
                DataImportType = DataImportTypeEnum.AuditHistoryFile,
                DataImportSource = DataImportSourceEnum.HTVerified
            };

            try
            {
                if (errors.Count == 0)
                {
                    try
                    {
                        // Maps are converted one by one, so a mapping failure is caught below and
                        // logged like any save error.
                        List<AuditRecordMap> aRecords = list.Records.Select(x => mapper.Map<AuditRecordMapDTO, AuditRecordMap>(x)).ToList();

                        string message = null;

                        this.SaveAuditHistoryCore(list.ScreenName.Name, list.ScreenName.PokerRoom, aRecords, list.FromDate, list.ToDate, LanguageEnum.EN, null, unitOfWork, out message);

                        log.AppendLine(message);
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception err)
                    {
                        string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                        log.AppendLine("error: " + errStr);
                        errors.Add(err);
                    }
                }
            }
            catch (OperationCanceledException err)
            {
                importLog.DataImportStatus = DataImportStatusEnum.Canceled;
                errors.Add(err);
            }

            importLog.Details = log.ToString().Trim(Environment.NewLine.ToCharArray());
            if (importLog.DataImportStatus == default(DataImportStatusEnum))
            {
                importLog.DataImportStatus = errors.Count == 0
                    ? DataImportStatusEnum.Success : DataImportStatusEnum.Error;
            }
            importLog.Errors = errors.Count == 0 ? null : (string.Join(Environment.NewLine, errors.Select(x => x.ToString())));

            try
            {
                unitOfWork.DataImportLogs.Add(importLog);
                unitOfWork.Complete();
            }
            catch (Exception err)
            {
                importLog.DataImportStatus = DataImportStatusEnum.Error;
                string errStr = string.Join(" ", err.Message.Split(Environment.NewLine.ToArray()));
                importLog.Details = importLog.Details + Environment.NewLine + "log error: " + errStr;
            }
            return importLog;
        }

        #endregion Service Audit Records

        /// <summary>
        /// Each check lets the source win when its level is at least the stored one, relying on the
        /// numeric order of ImportDataSource values; equal levels let the source overwrite.
        /// </summary>
        private bool AuditHistoryVerification(Tournament source, Tournament dest) => source.AuditHistoryVerification >= dest.AuditHistoryVerification;
        private bool HandHistoryVerification(Tournament source, Tournament dest) => source.HandHistoryVerification >= dest.HandHistoryVerification;
        /// <summary>
        /// True when either of the source's two levels is at least both of the stored levels.
        /// </summary>
        private bool EquivalentVerification(Tournament source, Tournament dest) =>
            (source.HandHistoryVerification >= dest.HandHistoryVerification && source.HandHistoryVerification >= dest.AuditHistoryVerification) ||
            (source.AuditHistoryVerification >= dest.AuditHistoryVerification && source.AuditHistoryVerification >= dest.HandHistoryVerification);

        /// <summary>
        /// For a Winamax tournament, reports a source that shows the hero taking every opponent's
        /// starting stack but zero money, while a non-zero amount is stored. With a 500 stack and 3
        /// seats that chip result is 1000. UpdateTournament then keeps the stored money.
        /// </summary>
        private bool DontUpdateWinanaxMoneyNetWon(Tournament source, Tournament dest)
        {
            if (dest.ScreenName.PokerRoom == PokerRoomEnum.Winamax)
            {
                if (source.Summary.ChipNetWon != null && source.Summary.ChipNetWon == source.StartingStackSize * (source.TableSize - 1)
                    && dest.Summary.MoneyNetWon != decimal.Zero && source.Summary.MoneyNetWon == decimal.Zero)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges a freshly built source into a stored tournament: audit fields first, then
        /// hand-history fields if the source is at least as good, then verification levels, derived
        /// data and reliability, then update counters. Returns whether anything was taken and adds
        /// the number to buyinUpdates when the buy-in changes.
        /// </summary>
        private bool UpdateTournament(Tournament source, Tournament dest, HyperEvCalculator defaultCalc, HyperEvCalculator contractCalc, List<long> buyinUpdates)
        {
            bool updated = false;
            bool skipMonNetWon = this.DontUpdateWinanaxMoneyNetWon(source, dest);
            dest.DontUpdateWinanaxMoneyNetWon = skipMonNetWon;
            // The previous money, hyper EV and completion state are captured before any change so
            // the counters at the end can detect what moved.
            decimal? prevHewo = dest.Summary.HyperEvWon;
            decimal prevMnwo = dest.Summary.MoneyNetWon;
            bool isTournComplete = dest.IsComplete == true;

            // The audit branch copies registration time, buy-in and speed. Its unregister rule
            // stores a time when none exists, unlike the else branch below, which only moves an
            // existing one later.
            if (this.AuditHistoryVerification(source, dest))
            {
                if (source.DateTimeRegister != null)
                {
                    dest.DateTimeRegister = source.DateTimeRegister;
                }
                if (source.DateTimeUnRegister != null)
                {
                    // The unregister time is stored when none is stored yet, and otherwise is
                    // only moved later. The tournament is then marked reliable.
                    if (dest.DateTimeUnRegister == null || source.DateTimeUnRegister > dest.DateTimeUnRegister)
                    {
                        dest.DateTimeUnRegister = source.DateTimeUnRegister;
                    }
                    dest.IsReliable = true;
                }
                dest.Buyin.Currency = source.Buyin.Currency;
                dest.Buyin.RakeValue = source.Buyin.RakeValue;
                dest.Buyin.PrizePoolValue = source.Buyin.PrizePoolValue;
                // Money is taken when reliability is unknown or true, or when the source audit
                // level is at least PokerRoom, unless the Winamax zero-money guard applies.
                if (dest.IsReliable == null || dest.IsReliable == true || source.AuditHistoryVerification >= ImportDataSource.PokerRoom)
                {
                    if (!skipMonNetWon)
                    {
                        dest.Summary.MoneyNetWon = source.Summary.MoneyNetWon;
                        dest.Summary.MoneyNetWonCustom = source.Summary.MoneyNetWonCustom;
                    }
                }
                dest.Speed = source.Speed;
                updated = true;
            }
            else
            {
                if (source.DateTimeComplete != null)
                {
                    dest.DateTimeComplete = source.DateTimeComplete;
                }
                if (source.DateTimeUnRegister != null)
                {
                    if (dest.DateTimeUnRegister != null && source.DateTimeUnRegister > dest.DateTimeUnRegister)
                    {
                        dest.DateTimeUnRegister = source.DateTimeUnRegister;
                    }
                    dest.IsReliable = true;
                }
            }

            // Returns early unless the source hand-history level is higher, or equal with the
            // stored tournament marked unreliable (or reliable on IPoker) and the source's last
            // hand number at least the stored one. Example: equal levels, IsReliable false, stored
            // last hand 100, source 120: the merge continues. An early return also skips the
            // UpdatesCount increment.
            if (source.HandHistoryVerification <= dest.HandHistoryVerification &&
                (source.HandHistoryVerification != dest.HandHistoryVerification || 
                dest.IsReliable == null || (dest.IsReliable == true && dest.ScreenName.PokerRoom != PokerRoomEnum.IPoker) 
                || !(dest.LastHandNumber == null || dest.LastHandNumber <= source.LastHandNumber)))
            {
                return updated;
            }

            // Nullable chip and EV figures replace stored values only when the source has one, so
            // a source lacking them keeps the old numbers.
            if (source.Summary.ChipEvWon != null)
            {
                dest.Summary.ChipEvWon = source.Summary.ChipEvWon;
            }
            if (source.Summary.HyperEvWon != null)
            {
                dest.Summary.HyperEvWon = source.Summary.HyperEvWon;
            }
            if (source.Summary.HyperEvWonCustom != null)
            {
                dest.Summary.HyperEvWonCustom = source.Summary.HyperEvWonCustom;
            }
            if (source.Summary.HyperEvWonWithTopJack != null)
            {
                dest.Summary.HyperEvWonWithTopJack = source.Summary.HyperEvWonWithTopJack;
            }
            if (source.Summary.ChipNetWonShowdown != null)
            {
                dest.Summary.ChipNetWonShowdown = source.Summary.ChipNetWonShowdown;
            }
            if (source.Summary.ChipNetWonNoShowdown != null)
            {
                dest.Summary.ChipNetWonNoShowdown = source.Summary.ChipNetWonNoShowdown;
            }
            if (!skipMonNetWon)
            {
                dest.Summary.MoneyNetWonCustom = source.Summary.MoneyNetWonCustom;
            }
            dest.Summary.AlgorithmMode = source.Summary.AlgorithmMode;
            dest.Summary.Hands = source.Summary.Hands;
            dest.TableSize = source.TableSize;
            dest.PokerGame = source.PokerGame;
            dest.PokerLimit = source.PokerLimit;
            // Speed comes from hand history only when the audit branch did not already set it.
            if (!this.AuditHistoryVerification(source, dest))
            {
                dest.Speed = source.Speed;
            }
            dest.Flags = source.Flags;
            dest.Type = source.Type;
            dest.StartingStackSize = source.StartingStackSize;
            dest.LastHandNumber = source.LastHandNumber;
            // Completion and reliability are overwritten here but may be adjusted again by the
            // reliability recheck below.
            dest.IsComplete = source.IsComplete;
            dest.IsReliable = source.IsReliable;
            updated = true;

            // An empty game name or multiplier is always filled; a stored one is replaced below
            // only by a non-null source value.
            if (dest.GameName == null)
            {
                dest.GameName = source.GameName;
            }
            if (dest.Multiplier == null)
            {
                dest.Multiplier = source.Multiplier;
            }
            
            if (source.HandHistoryVerification >= dest.HandHistoryVerification || source.AuditHistoryVerification >= dest.AuditHistoryVerification)
            {
                if (source.GameName != null)
                {
                    dest.GameName = source.GameName;
                }
                if (source.Multiplier != null)
                {
                    dest.Multiplier = source.Multiplier;
                }
                if (source.IPokerSplit != null)
                {
                    dest.IPokerSplit = source.IPokerSplit;
                }
                if (dest.IsComplete != true && source.IsComplete != null)
                {
                    dest.IsComplete = source.IsComplete;
                }
                // Buy-in differences are reported by tournament number in the log message of
                // SaveTournamentsCore.
                if (!dest.Buyin.Equals(source.Buyin))
                {
                    buyinUpdates.Add(dest.Number);
                    dest.Buyin = source.Buyin;
                }
            }
            // Once marked as hacked, a tournament keeps that mark.
            if (dest.Hacked != true)
            {
                dest.Hacked = source.Hacked;
            }

            // The levels before raising are kept so the reliability recheck can skip tournaments
            // that were CRMSystem-verified before this merge.
            ImportDataSource hhVerPrev = dest.HandHistoryVerification;
            ImportDataSource auVerPrev = dest.AuditHistoryVerification;

            // Levels only ever rise, since a lower source level fails both checks.
            if (this.HandHistoryVerification(source, dest))
            {
                dest.HandHistoryVerification = source.HandHistoryVerification;
            }
            if (this.AuditHistoryVerification(source, dest))
            {
                dest.AuditHistoryVerification = source.AuditHistoryVerification;
            }

            TournamentHelper.UpdateTournData(dest, defaultCalc, contractCalc, dest.ScreenName.PokerRoom, dest.ScreenName.PokerRoomReservation, true);

            // Reliability is recomputed from the data unless the room is Winamax, the source has
            // no hand-history verification, or either previous level was CRMSystem.
            if (updated && dest.ScreenName.PokerRoom != PokerRoomEnum.Winamax && source.HandHistoryVerification != ImportDataSource.None &&
                hhVerPrev != ImportDataSource.CRMSystem && auVerPrev != ImportDataSource.CRMSystem)
            {
                dest.IsReliable = dest.IsTournReliable();
            }

            // Fills a missing money result only for reliable, client-verified tournaments with no
            // audit verification.
            if (dest.Summary.MoneyNetWon == decimal.Zero && source.Summary.MoneyNetWon != decimal.Zero && dest.IsReliable == true
                && dest.HandHistoryVerification == ImportDataSource.Client && dest.AuditHistoryVerification == ImportDataSource.None
                && !skipMonNetWon)
            {
                dest.Summary.MoneyNetWon = source.Summary.MoneyNetWon;
            }

            // Last thing to fill as this enum is absent in tournaments parsed from hand history. 
            if (dest.NotInPool == null && source.NotInPool != null)
            {
                // Only fills an empty value; a stored NotInPool is never replaced.
                dest.NotInPool = source.NotInPool;
                updated = true;
            }

            // Counters change only for tournaments that were already complete before this merge
            // and have a creation time.
            if (isTournComplete)
            {
                if (dest.DateTimeCreate != null)
                {
                    bool updatesFound = false;
                    if (dest.HyperEvUpdateCounter == null)
                    {
                        // Starting a missing counter at zero means the increments below always
                        // have a value to add to.
                        dest.HyperEvUpdateCounter = 0;
                    }
                    if (dest.MoneyNetWonUpdateCounter == null)
                    {
                        dest.MoneyNetWonUpdateCounter = 0;
                    }

                    // Values are compared at six decimals: 1.2345678 and 1.2345681 both round to
                    // 1.234568, so no change is counted. Money compares the rounded new value with
                    // the unrounded previous one.
                    decimal? curHEW = dest.Summary.HyperEvWon != null ? Math.Round(dest.Summary.HyperEvWon.Value, 6) : (decimal?)null;
                    decimal? prHEW = prevHewo != null ? Math.Round(prevHewo.Value, 6) : (decimal?)null;
                    int? c;
                    if (curHEW != prHEW)
                    {
                        c = dest.HyperEvUpdateCounter;
                        dest.HyperEvUpdateCounter = c.HasValue ? c + 1 : (int?)null;
                        updatesFound = true;
                    }

                    if (Math.Round(dest.Summary.MoneyNetWon, 6) != prevMnwo)
                    {
                        c = dest.MoneyNetWonUpdateCounter;
                        dest.MoneyNetWonUpdateCounter = c.HasValue ? c + 1 : (int?)null;
                        updatesFound = true;
                    }

                    if (updatesFound)
                    {
                        // The update time is taken in Eastern time through UtcToEasternTime,
                        // matching the creation time set for new tournaments.
                        dest.DateTimeUpdate = DateTime.UtcNow.UtcToEasternTime();
                    }
                }
            }

            // Counted on every merge that passes the early return, whether or not any value
            // actually changed.
            dest.UpdatesCount = dest.UpdatesCount.HasValue ? dest.UpdatesCount + 1 : 1;

            return updated;
        }

        /// <summary>
        /// Splits the input by tournament number into numbers the screen name does not have yet,
        /// which are inserted, and numbers it already has, which are merged. ToDictionary throws
        /// ArgumentException if the input repeats a number.
        /// </summary>
        private void SaveTournamentsCore(int screenNameId, PokerRoomEnum pokerRoom, List<Tournament> tournaments, IUnitOfWork unitOfWork, out string logMessage)
        {
            List<string> messages = new List<string>();
            messages.Add($"total {tournaments.Count}");

            ScreenName scrName = unitOfWork.ScreenNames.Get(screenNameId);

            List<long> scrNameTournIds = unitOfWork.Tournaments.GetScreenNameTournaments(scrName.Id).ToList();

            Dictionary<long, Tournament> newTournamets = tournaments.ToDictionary(x => x.Number, x => x);

            foreach (long id in scrNameTournIds)
            {
                newTournamets.Remove(id);
            }

            Dictionary<long, Tournament> updateTournamets = tournaments.ToDictionary(x => x.Number, x => x);

            foreach (long id in newTournamets.Keys)
            {
                updateTournamets.Remove(id);
            }

            IEnumerable<Tournament> newTournsCollection = newTournamets.Select(x => x.Value);
            // New tournaments are bound to the screen name and stamped with an Eastern-time
            // creation time, with both counters started at zero.
            newTournsCollection.ToList().ForEach(x =>
            {
                DateTime utcNow = DateTime.UtcNow.UtcToEasternTime();
                x.ScreenNameId = scrName.Id;
                x.DateTimeCreate = utcNow;
                x.MoneyNetWonUpdateCounter = 0;
                x.HyperEvUpdateCounter = 0;
            });
            unitOfWork.Tournaments.AddRange(newTournsCollection);
            // Insertions are committed before updates start, so they stay saved even if a merge
            // below throws.
            unitOfWork.Complete();
            messages.Add($"new {newTournsCollection.Count()}");

            int updatesCounter = 0;
            IEnumerable<Tournament> updateTournsCollection = unitOfWork.Tournaments.GetScreenNameTournaments(scrName.Id, true, updateTournamets.Select(x => x.Key));
            List<long> buyinUpdates = new List<long>();
            if (updateTournsCollection.Count() != 0)
            {
                // Calculators are built only when there is something to merge.
                HyperEvCalculator defaultCalc = HyperEvCalculator.CreateCalculator(unitOfWork, HyperEvCalculatorType.Default, scrName.PlayerId);
                HyperEvCalculator contractCalc = HyperEvCalculator.CreateCalculator(unitOfWork, HyperEvCalculatorType.Contract, scrName.PlayerId);
                foreach (Tournament x in updateTournsCollection)
                {
                    // Each stored entity is merged with the source of the same number; the counter
                    // rises only when UpdateTournament reports a change.
                    updatesCounter = !this.UpdateTournament(updateTournamets[x.Number], x, defaultCalc, contractCalc, buyinUpdates) ? updatesCounter : ++updatesCounter;
                }
                unitOfWork.Complete();
            }
            messages.Add($"upd {updatesCounter}");

            logMessage = "tourn records: " + string.Join(", ", messages);

            // Changed buy-ins are listed on a second line of the message.
            if (buyinUpdates.Count != 0)
            {
                logMessage = logMessage + Environment.NewLine;
                logMessage = logMessage + "buyins UPDATED: " + string.Join(", ", buyinUpdates);
            }
        }

        /// <summary>
        /// Saves in batches of 10,000, each in its own context and commit. 25,000 tournaments give
        /// batches of 10,000, 10,000 and 5,000, after which the empty fourth batch ends the loop.
        /// An earlier batch stays committed if a later one fails.
        /// </summary>
        private void SaveTournamentsCore(ScreenName screenName, PokerRoomEnum pokerRoom, List<Tournament> tournaments, out string logMessage)
        {
            const int batchLen = 10000;
            int remaider = 0;

            StringBuilder totalLogMessage = new StringBuilder();
            while (true)
            {
                List<Tournament> batch = tournaments.Skip(remaider * batchLen).Take(batchLen).ToList();
                if (batch.Count == 0)
                {
                    break;
                }
                remaider++;

                string loopLogMessage;
                using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    this.SaveTournamentsCore(screenName.Id, pokerRoom, batch, unitOfWork, out loopLogMessage);
                }
                totalLogMessage.AppendLine(loopLogMessage);
            }

            logMessage = totalLogMessage.ToString();
        }

        private List<string> SaveTournaments(List<TournamentDTO> serviceTournaments,
            bool notLiveTrackMode, IUnitOfWork unitOfWork, IMapper mapper, out string logMessage)
        {
            // In notLiveTrackMode, CRMSystem-verified Winamax and IPoker tournaments are treated
            // as audit-verified by the room, changing the DTOs in place before they are mapped.
            if (notLiveTrackMode)
            {
                foreach (TournamentDTO t in serviceTournaments)
                {
                    if (t.HandHistoryVerification == ImportDataSource.CRMSystem)
                    {
                        if (t.ScreenName.PokerRoom == PokerRoomEnum.Winamax || t.ScreenName.PokerRoom == PokerRoomEnum.IPoker)
                        {
                            t.AuditHistoryVerification = ImportDataSource.PokerRoom;
                        }
                    }
                }
            }

            // Groups use the DTO ScreenName's own equality, and each group is resolved with
            // FindScreenName; any unresolved group throws before anything is saved.
            var screenNameGrouped = serviceTournaments
                .GroupBy(x => x.ScreenName)
                .Select(x => new { ScreenName = unitOfWork.ScreenNames.FindScreenName(x.Key.Name, x.Key.PokerRoom), Tournaments = x.ToList() }).ToList();

            var firstScreenNameNotFound = screenNameGrouped.FirstOrDefault(x => x.ScreenName == null);
            if (firstScreenNameNotFound != null)
            {
                throw new Exception("Screen name " + firstScreenNameNotFound.Tournaments.First().ScreenName.Name + " doesn't exist in database.");
            }

            StringBuilder log = new StringBuilder();
            foreach (var z in screenNameGrouped)
            {
                List<Tournament> fTournaments = this.GetTournaments(z.ScreenName, z.Tournaments, unitOfWork, mapper);

                string message;
                this.SaveTournamentsCore(z.ScreenName.Id, z.ScreenName.PokerRoom, fTournaments, unitOfWork, out message);

                if (message != null)
                {
                    log.AppendLine(message);
                }

                if (notLiveTrackMode)
                {
                    if (z.ScreenName.PokerRoom == PokerRoomEnum.IPoker || z.ScreenName.PokerRoom == PokerRoomEnum.Winamax)
                    {
                        // Coverage is extended only when every tournament of that screen name is
                        // CRMSystem-verified.
                        if (fTournaments.All(x => x.HandHistoryVerification == ImportDataSource.CRMSystem))
                        {
                            this.UpdateAuditHistoryCoverage(z.ScreenName.Id, fTournaments);
                        }
                    }
                }
            }
            logMessage = log.ToString();
            return screenNameGrouped.Select(x => x.ScreenName.Name).ToList();
        }

        public List<string> SaveTournaments(List<ParserTournament> parserTournaments,
            SaveTournamentMode saveMode, out string logMessage)
        {
            // Groups by the hero name and room of each tournament's first hand, resolving each
            // group in a short-lived context. An empty Hands list would throw here.
            var screenNameGrouped = parserTournaments
                .GroupBy(x => new { PlayerName = x.Hands[0].Hand.Hero.PlayerName, PokerRoom = x.Hands[0].Hand.GameDescription.Site.ToDomain() })
                .Select(x =>
                {
                    ScreenName screenName = null;
                    using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                    {
                        screenName = unitOfWork.ScreenNames.FindScreenName(x.Key.PlayerName, x.Key.PokerRoom);
                    }
                    return new { PokerRoom = x.Key.PokerRoom, PlayerName = x.Key.PlayerName, ScreenName = screenName, Tournaments = x.ToList() };
                }).ToList();

            var firstScreenNameNotFound = screenNameGrouped.FirstOrDefault(x => x.ScreenName == null);
            if (firstScreenNameNotFound != null)
            {
                throw new Exception("Screen name " + firstScreenNameNotFound.PlayerName + " doesn't exist in database.");
            }

            // Name and room groups that resolve to the same screen name Id are merged, so their
            // tournaments are saved together; the returned list still holds one name per
            // first-level group.
            var scrNameGroupped = screenNameGrouped
                .GroupBy(x => x.ScreenName.Id)
                .Select(x => new { ScreenName = x.First().ScreenName, Tournaments = x.SelectMany(t => t.Tournaments) }).ToList();

            StringBuilder log = new StringBuilder();
            foreach (var z in scrNameGroupped)
            {
                List<Tournament> fTournaments = null;

                ImportDataSource hhVer = default;
                ImportDataSource audVer = default;
                // Local verification marks hand history as Client with no audit; otherwise hand
                // history is CRMSystem and audit is PokerRoom for the three listed rooms.
                if (saveMode.HasFlag(SaveTournamentMode.LocalVerification))
                {
                    hhVer = ImportDataSource.Client;
                    audVer = ImportDataSource.None;
                }
                else
                {
                    audVer = z.ScreenName.PokerRoom == PokerRoomEnum.Winamax || z.ScreenName.PokerRoom == PokerRoomEnum.GGPoker || z.ScreenName.PokerRoom == PokerRoomEnum.IPoker ? ImportDataSource.PokerRoom : ImportDataSource.None;
                    hhVer = ImportDataSource.CRMSystem;
                }
                fTournaments = this.GetTournaments(z.ScreenName, z.Tournaments.ToList(), hhVer, audVer);

                this.SaveTournamentsCore(z.ScreenName, z.ScreenName.PokerRoom, fTournaments, out string message);

                if (message != null)
                {
                    log.AppendLine(message);
                }

                if (saveMode.HasFlag(SaveTournamentMode.UpdateAuditCoverage))
                {
                    this.UpdateAuditHistoryCoverage(z.ScreenName.Id, fTournaments);
                }
            }
            logMessage = log.ToString();
            return screenNameGrouped.Select(x => x.ScreenName.Name).ToList();
        }

        /// <summary>
        /// Resolves the screen name by its current name and then by each OldName column in turn,
        /// throwing if none match. It then builds tournaments from the audit records with no
        /// hand-history verification and saves them in batches.
        /// </summary>
        private string SaveTournaments(string scrName, PokerRoomEnum pokerRoom, List<AuditRecord> auditRecords)
        {
            string message;
            ScreenName screenName;
            List<Tournament> fTournaments;
            {
                using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    screenName = unitOfWork.ScreenNames.FirstOrDefault(x => x.Name == scrName && x.PokerRoom == pokerRoom);
                    if (screenName == null)
                    {
                        screenName = unitOfWork.ScreenNames.FirstOrDefault(x => x.OldName == scrName && x.PokerRoom == pokerRoom);
                    }
                    if (screenName == null)
                    {
                        screenName = unitOfWork.ScreenNames.FirstOrDefault(x => x.OldName2 == scrName && x.PokerRoom == pokerRoom);
                    }
                    if (screenName == null)
                    {
                        screenName = unitOfWork.ScreenNames.FirstOrDefault(x => x.OldName3 == scrName && x.PokerRoom == pokerRoom);
                    }

                    if (screenName == null)
                    {
                        throw new Exception("Screen name " + scrName + " doesn't exist in database.");
                    }
                }

                fTournaments = this.GetTournaments(screenName, auditRecords,
                    ImportDataSource.None, ImportDataSource.PokerRoom);
            }
            this.SaveTournamentsCore(screenName, pokerRoom, fTournaments, out message);
            return message;
        }

        /// <summary>
        /// Min and Max over nullable dates ignore nulls and return null for an empty list or when
        /// no date is set, in which case coverage is left alone. A single registration gives equal
        /// ends, which the coverage update widens by 1 ms.
        /// </summary>
        private void UpdateAuditHistoryCoverage(int screenNameId, List<Tournament> tournaments)
        {
            DateTime? begin = tournaments.Min(x => x.DateTimeRegister);
            DateTime? end = tournaments.Max(x => x.DateTimeRegister);
            if (begin != null && end != null)
            {
                this.UpdateAuditHistoryCoverage(screenNameId, begin.Value, end.Value);
            }
        }

        private List<Tournament> GetTournaments(ScreenName screenName,
            List<AuditRecord> auditRecords, ImportDataSource hhVer, ImportDataSource audVer)
        {
            List<Tournament> result = new List<Tournament>();

            HyperEvCalculator defaultCalc = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, screenName.PlayerId);
            HyperEvCalculator contractCalc = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, screenName.PlayerId);

            // Only records whose tournament description is flagged SpinAndGo or HeadsUp become
            // tournaments; all records sharing a number build one Tournament. A record without a
            // number throws on Value.
            foreach (AuditRecord z in auditRecords.Where(x => x.TournamentDescription != null && (x.TournamentDescription.Flags == TournamentFlagEnum.SpinAndGo || x.TournamentDescription.Flags == TournamentFlagEnum.HeadsUp)))
            {
                Tournament current = result.FirstOrDefault(x => x.Number == z.Number.Value);
                if (current == null)
                {
                    if (z.TournamentDescription.Flags == TournamentFlagEnum.SpinAndGo)
                    {
                        // A name containing "Flash" gets a blank built with 300, any other spin
                        // name with 500.
                        if (z.TournamentDescription.Name.Contains("Flash"))
                        {
                            current = Tournament.SpinGoBlank(300);
                        }
                        else
                        {
                            current = Tournament.SpinGoBlank(500);
                        }
                        // The "spin" and "max" test ignores letter case; both words must appear
                        // somewhere in the name.
                        if (z.TournamentDescription.Name.ToLower().Contains("spin") && z.TournamentDescription.Name.ToLower().Contains("max"))
                        {
                            current.NotInPool = NotInPool.SpinAndGoMax;
                        }
                    }
                    else
                    {
                        TournamentSpeedEnum speed = default(TournamentSpeedEnum);
                        int regularTimeToBlds = 500;
                        // The marker checks run in order and a later match overrides an earlier
                        // one. Regular and Turbo use 1500, Hyper-Turbo keeps 500, and a name with
                        // no marker keeps the default speed with 500.
                        if (z.TournamentDescription.Name.Contains("[HU 2 Players]"))
                        {
                            speed = TournamentSpeedEnum.Regular;
                            regularTimeToBlds = 1500;
                        }
                        if (z.TournamentDescription.Name.Contains("[HU Hyper-Turbo 2 Players]") || z.TournamentDescription.Name.Contains("[Heads-Up - Hyper]"))
                        {
                            speed = TournamentSpeedEnum.SuperTurbo;
                        }
                        if (z.TournamentDescription.Name.Contains("[HU Turbo 2 Players]") || z.TournamentDescription.Name.Contains("[Heads-Up - Turbo]"))
                        {
                            speed = TournamentSpeedEnum.Turbo;
                            regularTimeToBlds = 1500;
                        }
                        current = Tournament.HeadsUpBlank(speed, regularTimeToBlds);
                    }
                    current.Number = z.Number.Value;
                    current.HandHistoryVerification = hhVer;
                    current.AuditHistoryVerification = audVer;
                    // Requires the game description to carry parsed buy-in values and the
                    // tournament description to carry a currency; otherwise Value throws and the
                    // audit save fails.
                    current.Buyin = new TournamentBuyin()
                    {
                        RakeValue = z.GameDescription.BuyinRakeValue.Value,
                        PrizePoolValue = z.GameDescription.BuyinPrizePoolValue.Value,
                        Currency = z.TournamentDescription.BuyInCurrency.Value
                    };
                    result.Add(current);
                }

                // Win, registration, unregistration and completion records each fill one field;
                // any other action type only ensures the tournament exists.
                if (z.ActionDescription.ActionType == AuditActionTypeEnum.TournamentWon)
                {
                    current.Summary.MoneyNetWon = z.Amount;
                }
                else if (z.ActionDescription.ActionType == AuditActionTypeEnum.TournamentRegistration)
                {
                    current.DateTimeRegister = z.DateTime;
                }
                else if (z.ActionDescription.ActionType == AuditActionTypeEnum.TournamentUnregistration)
                {
                    current.DateTimeUnRegister = z.DateTime;
                }
                else if (z.ActionDescription.ActionType == AuditActionTypeEnum.TournamentComplete)
                {
                    current.DateTimeComplete = z.DateTime;
                }

#region UpdateTournData

                // Derived figures are recalculated after each record with the screen name attached
                // only for the calculation, and detached in finally so the returned tournament
                // carries no ScreenName reference.
                try
                {
                    current.ScreenName = screenName;
                    // Custom money comes from the contract calculator, falls back to its top-jack
                    // rejection result, and is 0 when both fail.
                    current.Summary.MoneyNetWonCustom = contractCalc.TryCalculateMoneyNetWon(current, screenName.PokerRoom, screenName.PokerRoomReservation, out decimal result123)
                    ? result123 : (contractCalc.TryRejectTopJack(current, screenName.PokerRoom, screenName.PokerRoomReservation, out decimal hewTopJkr) ? hewTopJkr : 0.0m);
                    TournamentHelper.UpdateTournData(current, defaultCalc, contractCalc, screenName.PokerRoom, screenName.PokerRoomReservation, false);
                }
                finally
                {
                    current.ScreenName = null;
                }
                #endregion UpdateTournData

                // An audit-built tournament counts as reliable only once an unregistration time is
                // known.
                current.IsReliable = current.DateTimeUnRegister != null;
            }

            return result;
        }

        private List<Tournament> GetTournaments(ScreenName screenName,
            List<ParserTournament> parserTournaments, ImportDataSource hhVer, ImportDataSource audVer)
        {
            List<Tournament> result = new List<Tournament>();

            HyperEvCalculator defaultCalc = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, screenName.PlayerId);
            HyperEvCalculator contractCalc = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, screenName.PlayerId);
            List<TournamentDescription> dbTournamentDescriptions = null;
            using (IUnitOfWork unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                // Each description's MultipliersSetups is enumerated while the context is still
                // open, so the collections are read before it is disposed.
                dbTournamentDescriptions = unitOfWork.TournDescriptions.GetAll(true).ToList();
                dbTournamentDescriptions.ForEach(x => x.MultipliersSetups.ToList());
            }

            foreach (var t in parserTournaments)
            {
                // Hands are ordered by UTC time: the first supplies registration time, game name
                // and table data, the last supplies completion time, session and last hand id.
                List<ParserHand> hands = t.Hands.OrderBy(x => x.Hand.DateOfHandUtc).ToList();

                ParserHand firstHand = hands.First();
                ParserHand lastHand = hands.Last();

                Tournament current = new Tournament()
                {
                    Number = t.Number,
                    SessionCode = lastHand.Hand.SessionId,
                    GameName = firstHand.Hand.GameName,
                    DateTimeComplete = lastHand.Hand.DateOfHandUtc,
                    DateTimeRegister = firstHand.Hand.DateOfHandUtc
                };

                current.TableSize = firstHand.Hand.GameDescription.SeatType.MaxPlayers;
                current.PokerLimit = firstHand.Hand.GameDescription.GameType.ToDomainLimit();
                current.PokerGame = firstHand.Hand.GameDescription.GameType.ToDomainGame();
                current.Type = firstHand.Hand.GameDescription.PokerFormat.ToDomain();
                current.Buyin = firstHand.Hand.GameDescription.Buyin.ToDomain();

                current.AuditHistoryVerification = audVer;
                current.HandHistoryVerification = hhVer;

                // Two seats mean HeadsUp, anything else SpinAndGo. Speed starts as SuperTurbo, and
                // heads-up tournaments take the matched description's speed when one is found.
                current.Flags = firstHand.Hand.GameDescription.SeatType.MaxPlayers == 2 ? TournamentFlagEnum.HeadsUp : TournamentFlagEnum.SpinAndGo;
                current.Speed = TournamentSpeedEnum.SuperTurbo;
                // Starting stack is the sum of all starting stacks divided by the seat count;
                // three players with 500 each at three seats give 500.
                current.StartingStackSize = firstHand.Hand.Players.Sum(y => y.StartingStack) / firstHand.Hand.GameDescription.SeatType.MaxPlayers;

                TournamentDescription d = current.FindDescription(screenName, dbTournamentDescriptions);
                if (current.Flags == TournamentFlagEnum.HeadsUp && d != null)
                {
                    current.Speed = d.Speed;
                }

                current.Summary.ChipEvWon = hands.Sum(x => x.ChipEvWon);
                // WentToShowdown.Value requires every hand to have been through
                // ParserHand.Calculate, which sets it; chip sums skip null values.
                current.Summary.ChipNetWonShowdown = hands.Where(x => x.WentToShowdown.Value).Sum(x => x.ChipNetWon);
                current.Summary.ChipNetWonNoShowdown = hands.Where(x => !x.WentToShowdown.Value).Sum(x => x.ChipNetWon);
                // Money is the hero's summed winnings, with 0 when no hand records winnings at
                // all.
                current.Summary.MoneyNetWon = hands.Any(x => x.Hand.Hero.Winnings != null) ? 
                    hands.Sum(x => x.Hand.Hero.Winnings?.Amount ?? 0.0m) : 0.0m;
                current.Summary.Hands = t.Hands.Count;
                current.LastHandNumber = lastHand.Hand.HandId;
                current.IsComplete = t.Hands.Select(x => x.Hand).IsTournComplete();
                // The conditional applies only when room, audit and hand-history conditions all
                // hold; there a Reliable of null counts as reliable. Otherwise IsTournReliable
                // must also agree.
                current.IsReliable = screenName.PokerRoom == PokerRoomEnum.Winamax && audVer >= ImportDataSource.PokerRoom && hhVer >= ImportDataSource.PokerRoom 
                    ? t.Reliable != false : t.Reliable != false && current.IsTournReliable();

                if (screenName.PokerRoom == PokerRoomEnum.GGPoker)
                {
                    current.Multiplier = firstHand.Hand.Extras.GGPokerMultiplier;
                }
                else if (screenName.PokerRoom == PokerRoomEnum.Winamax)
                {
                    current.Multiplier = firstHand.Hand.Extras.WinamaxMultiplier;
                }
                else if (screenName.PokerRoom == PokerRoomEnum.IPoker)
                {
                    // For IPoker the split helper may replace the multiplier, split flag, money
                    // result and completion state.
                    IPokerSplitResult iResult = IPokerSplitHelper.IsIPokerSplit(current.Number, current.IsComplete, 
                        current.Summary.MoneyNetWon, current.Buyin.TotalValue, d, lastHand.Hand, hhVer);

                    current.Multiplier = iResult.Multiplier;
                    current.IPokerSplit = iResult.IPokerSplit;
                    current.Summary.MoneyNetWon = iResult.MoneyNetWon;
                    current.IsComplete = iResult.IsComplete;
                }

                #region UpdateTournData

                try
                {
                    current.ScreenName = screenName;
                    TournamentHelper.UpdateTournData(current, defaultCalc, contractCalc, screenName.PokerRoom, screenName.PokerRoomReservation, true);
                }
                finally
                {
                    current.ScreenName = null;
                }
                #endregion UpdateTournData

                result.Add(current);
            }
            return result;
        }

        private List<Tournament> GetTournaments(ScreenName screenName,
            List<TournamentDTO> serviceTournaments, IUnitOfWork unitOfWork, IMapper mapper)
        {

            List<Tournament> result = new List<Tournament>();

            HyperEvCalculator defaultCalc = HyperEvCalculator.CreateCalculator(unitOfWork, HyperEvCalculatorType.Default, screenName.PlayerId);
            HyperEvCalculator contractCalc = HyperEvCalculator.CreateCalculator(unitOfWork, HyperEvCalculatorType.Contract, screenName.PlayerId);

            foreach (TournamentDTO t in serviceTournaments)
            {
                // Service tournaments are mapped whole by AutoMapper and only their derived data
                // is recalculated, with the screen name attached temporarily as in the other
                // builders.
                Tournament current = mapper.Map<TournamentDTO, Tournament>(t);

                #region UpdateTournData

                try
                {
                    current.ScreenName = screenName;
                    TournamentHelper.UpdateTournData(current, defaultCalc, contractCalc, screenName.PokerRoom, screenName.PokerRoomReservation, false);
                }
                finally
                {
                    current.ScreenName = null;
                }
                #endregion UpdateTournData

                result.Add(current);
            }

            return result;
        }

        /// <summary>
        /// The facade keeps no instance fields, so a new instance gives the same result as any
        /// other.
        /// </summary>
        public static List<Tournament> GetTournamentsWrapper(ScreenName screenName, 
            List<ParserTournament> parserTournaments, ImportDataSource hhVer, ImportDataSource audVer) => 
            new DataImportFacade().GetTournaments(screenName, parserTournaments, hhVer, audVer);

        /// <summary>
        /// Wraps one parsed hand; the chip figures stay null until Calculate runs, and
        /// GetTournaments reads them afterwards.
        /// </summary>
        public class ParserHand
        {
            public ParserHand(HandHistory hand)
            {
                this.Hand = hand;
            }

            public HandHistory Hand { get; protected set; }

            public decimal? ChipEvWon { get; protected set; }

            public decimal? ChipNetWon { get; protected set; }

            public bool? WentToShowdown { get; protected set; }

            public void Calculate(PokerTrackerEnum _chipEvAlgorithm)
            {
                // The figures come from ChipEvCalculator.SwitchAlgorithmCalculate on the wrapped
                // hand.
                ChipEvResult chipEvResult = ChipEvCalculator.SwitchAlgorithmCalculate(this.Hand);
                this.WentToShowdown = chipEvResult.WentToShowdown;
                this.ChipNetWon = chipEvResult.ChipNetWon;
                this.ChipEvWon = chipEvResult.ChipEvWon;
            }
        }

        /// <summary>
        /// Groups the hands of one tournament. Reliable is null by default, and false marks a
        /// tournament HandHistoryFile found without a summary.
        /// </summary>
        public class ParserTournament
        {
            public ParserTournament(List<ParserHand> hands, bool? reliable = null)
            {
                // The number comes from the first hand, so an empty list or a hand without a
                // tournament id throws here.
                this.Number = hands.First().Hand.TournamentId.Value;
                this.Hands = hands;
                this.Reliable = reliable;
            }

            public long Number { get; private set; }

            public List<ParserHand> Hands { get; private set; }

            public bool? Reliable { get; protected set; }
        }
    }
}
