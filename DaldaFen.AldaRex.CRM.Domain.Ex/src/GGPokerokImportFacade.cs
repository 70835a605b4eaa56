/*
 * Imports GGPoker tournament hand histories from the PokerCraft web service into the CRM database
 * for one player's screen name. GetGGPokerokScrName finds the player's active GGPoker screen name
 * that matches the account logged in on PokerCraft, and copies that account's brand and site ids
 * onto it. ImportFromPokerCraft turns an EST date range into UTC epoch milliseconds and lists
 * tournaments through GetSpinAndGoTournaments. It stores those tournaments as session audit
 * records, then downloads their hand history archives, merges them into one zip, parses and saves
 * the hands, and widens the audit coverage. Audit records are committed before the download
 * starts, so a later failure still leaves them stored.
 */
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport;
using DaldaFen.AldaRex.DLL.GGPokerok;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;
using DaldaFen.AldaRex.DLL.CalroVel;
using DaldaFen.AldaRex.DLL.Tools.DateTimeHelpers;
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using HandHistories.Objects.Hand;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;


namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class GGPokerokImportFacade
    {
        /// <summary>
        /// The single PokerCraft client, built once in the constructor and used both for player
        /// info and for tournament and URL lookups.
        /// </summary>
        private readonly PokerCraftApiClient _pokerCraft;

        public GGPokerokImportFacade(string pokerCraftApiKey, string decryptServiceURL)
        {
            this._pokerCraft = new PokerCraftApiClient(pokerCraftApiKey, null);
        }

        /// <summary>
        /// Throws a plain Exception if the player is missing or has no active GGPoker name. It also
        /// throws if names repeat, PokerCraft has no nickname, the PokerCraft account is not the
        /// caller's own, or the nickname matches none of the names.
        /// </summary>
        public Tuple<ScreenName, PokerCraftPlayerInfo> GetGGPokerokScrName(int userCrmId, IUnitOfWork unitOfWork)
        {
            var crmPlayer = unitOfWork.Players.Get(userCrmId);
            if (crmPlayer == null)
            {
                throw new Exception(string.Format("Player with id {0} doesn't exist in database", userCrmId));
            }

            var screenNames = crmPlayer.ScreenNames.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker && x.IsActive).ToList();
            if (screenNames.Count == 0)
            {
                throw new Exception("Player " + crmPlayer.Username + " doesn't have active GGPokerok screen name.");
            }
            if (screenNames.Count >= 2)
            {
                // Two or more active names are allowed only while they differ after trimming, so "
                // Ace" and "Ace " abort the call. The message reports the total count of active
                // names.
                if (screenNames.GroupBy(x => x.Name.Trim()).Any(x => x.Count() >= 2))
                {
                    throw new Exception(string.Format("Player {0} has {1} same GGPokerok screen names.", crmPlayer.Username, screenNames.Count));
                }
            }

            var playerInfo = this._pokerCraft.GetPlayerInfo();
            if (playerInfo.User?.Nickname == null)
            {
                throw new Exception("Your GGPokerok screen name doesn't exist on PokerCraft website.");
            }

            string namesStr = string.Join("/", screenNames.Select(x => x.Name));
            // Both sides are lowercased, so "AbcD" matches PokerCraft "abcd". The names are not
            // trimmed, so a stored "Ace " does not match "ace". The first match in list order
            // wins.
            var screenName = screenNames.FirstOrDefault(x => x.Name.ToLower() == playerInfo.User?.Nickname.ToLower());
            // IsMine must also be true, so a matching nickname alone is not enough.
            if (!playerInfo.IsMine || screenName == null)
            {
                throw new Exception("Your GGPokerok screen name is configured as " + namesStr + ", but on PokerCraft website you are logged in as someone else.");
            }

            try
            {
                // The three values are written and committed only when one of them differs, so
                // repeated calls with unchanged PokerCraft data write nothing. A failed save is
                // rethrown with the original error as the inner exception.
                if (screenName.GGNetworkBrandName != playerInfo.User?.BrandName || screenName.GGNetworkBrandId != playerInfo.User?.BrandId || screenName.GGNetworkSiteId != playerInfo.User?.SiteId)
                {
                    screenName.GGNetworkBrandName = playerInfo.User?.BrandName;
                    screenName.GGNetworkBrandId = playerInfo.User?.BrandId;
                    screenName.GGNetworkSiteId = playerInfo.User?.SiteId;
                    unitOfWork.CompleteWithLogs(null, "GGPokerokImportFacade.GetGGPokerokScrName", Guid.NewGuid().ToString());
                }
            } catch(Exception e)
            {
                throw new Exception("Cannot update screen name with PokerCraft player info.", e);
            }

            return new Tuple<ScreenName, PokerCraftPlayerInfo>(screenName, playerInfo);
        }

        /// <summary>
        /// Returns one tournament Number for each tournament found in the downloaded hands. It
        /// throws when the adjusted range is empty or no tournaments are listed.
        /// </summary>
        public List<long> ImportFromPokerCraft(ScreenName screenName, string brandId, string siteId, DateTime fromDateEst, DateTime toDateEst, string directoryPath, Action<object> loggerHook, IUnitOfWork unitOfWork)
        {
            var fromDateUtc = fromDateEst.EstToUtc();
            var toDateUtc = toDateEst.EstToUtc();

            // The start snaps to UTC midnight of its day, so a start that converts to 13:45 UTC
            // becomes 00:00 UTC. The end is capped at the current UTC time, so a future end
            // shortens the range to now.
            fromDateUtc = fromDateUtc.Date;
            if (toDateUtc > DateTime.UtcNow)
                toDateUtc = DateTime.UtcNow;

            if (fromDateUtc >= toDateUtc)
                throw new ArgumentException(string.Format("Inavlid date range {0} - {1}", fromDateUtc, toDateUtc));

            long fromDateMs = fromDateUtc.ToEpochTimeMilliseconds();
            long toDateMs = toDateUtc.ToEpochTimeMilliseconds();

            var tournamentList = this._pokerCraft.GetSpinAndGoTournaments(brandId, siteId, fromDateMs, toDateMs);
            var urls = this._pokerCraft.GetHandHistoryDownloadUrls(tournamentList);

            // The hook receives the request values and URL list before the empty check, so a
            // period with no tournaments is still logged.
            if (loggerHook != null)
            {
                loggerHook(new
                {
                    screenName = screenName.Name,
                    fromTime = fromDateMs,
                    toTime = toDateMs,
                    totalSessions = tournamentList.Tournaments.Count,
                    hhUrls = urls
                });
            }

            // This check must come before ImportAuditData, whose Min and Max over the records
            // would throw on an empty list.
            if (tournamentList.Tournaments.Count == 0)
            {
                throw new Exception("Looks like no tournaments have been played during the selected date period. Please make sure that selected period is correct.");
            }

            //audit data
            ImportAuditData(screenName.Id, tournamentList.Tournaments.Select(x => x.ToDomain()).ToList(), unitOfWork);

            // Dots replace the colons in the times because Windows forbids colons in file names.
            string archiveName = string.Format("{0} (UTC {1:yyyy.MM.dd HH.mm.ss} - {2:yyyy.MM.dd HH.mm.ss})", screenName.Name, fromDateUtc, toDateUtc);
            string filePath = DownloadHandHistory(archiveName, directoryPath, urls);


            var ids = ImportHandHistory(screenName, filePath, DataImportSourceEnum.WebAPI, unitOfWork);

            // Coverage uses the adjusted range, with the midnight start and the capped end. It
            // runs only after the hands were imported without an exception.
            this.UpdateAuditDataCoverage(screenName.Id, fromDateUtc, toDateUtc, unitOfWork);

            return ids;
        }

        /// <summary>
        /// Downloads each URL into its own zip in a fresh temporary folder and merges them into one
        /// archive in a year_month folder under rootDirectory. The folder uses the invariant full
        /// month name, as in a year followed by "_March". It then deletes the temporary folder and
        /// returns the archive path.
        /// </summary>
        private string DownloadHandHistory(string allArchiveName, string rootDirectory, List<string> downloadUrls)
        {
            string PeriodDirectory()
            {
                try
                {
                    if (!Directory.Exists(rootDirectory))
                    {
                        Directory.CreateDirectory(rootDirectory);
                    }
                    var year = DateTime.Today.Year;
                    var month = DateTime.Today.ToString("MMMM", CultureInfo.InvariantCulture);
                    var path = Path.Combine(rootDirectory, string.Format("{0}_{1}", year, month));
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return path;
                }
                catch (Exception e)
                {
                    throw new Exception("Can't create GGPokerok download directory.", e);
                }
            }

            // Each call adds a new GUID, so imports with the same archive name never share a
            // folder. CreateDirectory also makes missing parent folders, so rootDirectory exists
            // after this call.
            string TempDirectory(string tag)
            {
                var temp = Path.Combine(rootDirectory, "_temp");
                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }

                var uid = Guid.NewGuid().ToString("N");
                var path = Path.Combine(temp, tag + "_" + uid);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
            var tempDir = TempDirectory(allArchiveName);

            List<string> subArchives = new List<string>();
            foreach (var url in downloadUrls)
            {
                // GUID file names keep the sub-archives distinct whatever the URLs contain, and
                // subArchives keeps the order of downloadUrls.
                var subArchive = Guid.NewGuid().ToString("N") + ".zip";
                string fullpath = Path.Combine(tempDir, subArchive);
                PokerCraftHHClient.DownloadFile(url, fullpath);
                subArchives.Add(fullpath);
            }

            // Appends a timestamp in local time, not UTC, so repeated imports of the same range
            // write separate files.
            allArchiveName += string.Format(" {0:yyyyMMddhhmmss}.zip", DateTime.Now);
            var allArchivePath = Path.Combine(PeriodDirectory(), allArchiveName);
            ArchiveHelper.MergeArchives(subArchives, null, allArchivePath);
            Directory.Delete(tempDir, true);
            return allArchivePath;
        }

        /// <summary>
        /// Runs a parse stage, a save stage and a log stage, each in its own try block, so a
        /// failure is collected in errors instead of stopping the method. The log stage always
        /// runs, and only afterwards does the method throw if the status ended as Error.
        /// </summary>
        private List<long> ImportHandHistory(ScreenName screenName, string hhArchivePath, DataImportSourceEnum source, IUnitOfWork unitOfWork)
        {
            StringBuilder importDetails = new StringBuilder();
            List<DataImportFacade.ParserHand> parserHands = null;
            List<long?> megaTourIds;
            List<Exception> errors = new List<Exception>();
            List<long> result = new List<long>();
            DataImportLog dataImportLog = new DataImportLog
            {
                DateTime = DateTime.UtcNow,
                FileName = new FileInfo(hhArchivePath).Name,
                FileLength = new FileInfo(hhArchivePath).Length,

                DataImportType = DataImportTypeEnum.HandHistoryFile,
                DataImportSource = source
            };

            importDetails.AppendLine(screenName.Name);

            //parse files
            try
            {
                var archiveStrategy = new GGPokerokArchiveImportStrategy(hhArchivePath, null);
                // Through its ref parameters the strategy can add errors and details and set the
                // log's status itself. The status check in the log stage keeps any value it set.
                parserHands = archiveStrategy.ParseHandHistoryAndCalculate(default(PokerTrackerEnum), out megaTourIds, ref errors, ref dataImportLog, ref importDetails, screenName.Name);
            }
            catch (Exception ex)
            {
                // Splitting on the characters of Environment.NewLine breaks at CR and LF
                // separately, so "bad\r\nrow" becomes "bad  row". Each error then stays on one
                // line of the details.
                string errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                importDetails.AppendLine("error1: " + errMsg);
                errors.Add(ex);
            }

            try
            {
                // Saving is skipped when parsing produced any error, including errors the strategy
                // added through ref.
                if (errors.Count == 0)
                {
                    // Hands are grouped by TournamentId, and each group becomes one
                    // ParserTournament.
                    var tournaments = parserHands.GroupBy(x => x.Hand.TournamentId).Select(x => new DataImportFacade.ParserTournament(x.ToList(), true)).ToList();

                    // The result is filled before saving. If SaveTournaments throws, the status
                    // becomes Error and the method throws instead of returning it.
                    result = tournaments.Select(x => x.Number).ToList();

                    var logDetails = "";
                    var users = new DataImportFacade().SaveTournaments(tournaments, SaveTournamentMode.None, out logDetails);
                    // The user names that SaveTournaments reports are joined with commas into the
                    // log's ScreenName.
                    dataImportLog.ScreenName = string.Join(", ", users);
                    importDetails.AppendLine(logDetails);
                }
            }

            catch (Exception ex)
            {
                string errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                importDetails.AppendLine("error2: " + errMsg);
                errors.Add(ex);
            }

            //log importing details
            try
            {
                // Only leading and trailing CR and LF are trimmed. The status is derived from
                // errors only when nothing earlier set it.
                dataImportLog.Details = importDetails.ToString().Trim(Environment.NewLine.ToCharArray());
                if (dataImportLog.DataImportStatus == DataImportStatusEnum.None)
                {
                    dataImportLog.DataImportStatus = (errors.Count == 0) ? DataImportStatusEnum.Success : DataImportStatusEnum.Error;
                }

                // Keeps each error's full ToString output, one after another on separate lines, or
                // null when there were none.
                dataImportLog.Errors = (errors.Count == 0) ? null : string.Join(Environment.NewLine, errors.Select(x => x.ToString()));

                unitOfWork.DataImportLogs.Add(dataImportLog);
                unitOfWork.Complete();
            }
            catch (Exception ex)
            {
                // If storing the log fails, the status and details change only in memory and the
                // log stays unsaved. The Error status still causes the throw below.
                dataImportLog.DataImportStatus = DataImportStatusEnum.Error;
                string errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                dataImportLog.Details += Environment.NewLine + "log error: " + errMsg;
            }

            //throw exception if import failed
            if (dataImportLog.DataImportStatus == DataImportStatusEnum.Error)
            {
                // The message uses the first collected error and adds the log's Id in parentheses.
                // All errors are kept in an AggregateException as the inner exception.
                string errMsg = errors[0].Message;
                throw new Exception(string.Format("Import hand history error: {0}. ({1})", errMsg, dataImportLog.Id), new AggregateException(errors));
            }

            return result;
        }

        /// <summary>
        /// Existing rows for the batch's time window are loaded once and matched with
        /// StaticCompare. A matched row is updated when DynamicCompare finds a difference, and the
        /// incoming record is dropped. The records that remain are added, committed and returned.
        /// </summary>
        private List<GGPokerokSessionRecord> ImportAuditData(int screenNameId, List<GGPokerokSessionRecord> records, IUnitOfWork unitOfWork)
        {
            //删除已经存在的
            var dataRecords = records.ToList();
            // The window is widened by 10000 on each side, so records spanning 500000 to 800000
            // query from 490000 to 810000.
            long beginTime = dataRecords.Min(x => x.FromTime) - 10000;
            long endTime = dataRecords.Max(x => x.ToTime) + 10000;

            var dbRecords = unitOfWork.GGPokerokSessionRecords.GetRecords(screenNameId, beginTime, endTime, false).ToList();

            // Loops over a copy, because matched records are removed from dataRecords inside the
            // loop.
            foreach (var r in dataRecords.ToList())
            {
                try
                {
                    r.ScreenNameId = screenNameId;

                    var sameCdRecs = dbRecords.Where(x => x.StaticCompare(r, false)).ToList();
                    // If all matches are running, every one but the highest Id is ignored, so Ids
                    // 7, 9 and 12 leave 12. Otherwise the running ones are ignored, so 7 running
                    // and 9 finished leaves 9. Only the in-memory list shrinks.
                    if (sameCdRecs.Count >= 2)
                    {
                        if (sameCdRecs.All(x => x.IsRunning))
                        {
                            sameCdRecs.OrderByDescending(x => x.Id).Skip(1).ToList().ForEach(x => dbRecords.Remove(x));
                        }
                        else
                        {
                            var bug = sameCdRecs.Where(x => x.IsRunning).ToList();
                            bug.ForEach(x => dbRecords.Remove(x));
                        }
                    }

                    // Of the matches left, the one with the highest Id receives the incoming
                    // values through UpdateFrom.
                    var sameSrecs = dbRecords.Where(x => x.StaticCompare(r, false)).OrderByDescending(x => x.Id).FirstOrDefault();
                    if (sameSrecs != null)
                    {
                        if (!sameSrecs.DynamicCompare(r, false))
                        {
                            sameSrecs.UpdateFrom(r, true);
                        }

                        dataRecords.Remove(r);
                    }
                }

                catch (Exception)
                {
                    // When two or more stored rows are DynamicCompare-equal to the record, a
                    // duplicate error replaces the failure. Otherwise the bare throw keeps the
                    // original stack.
                    var sameCdRecs = dbRecords.Where(x => x.DynamicCompare(r, false)).ToList();
                    if (sameCdRecs.Count >= 2)
                    {
                        throw new Exception("GGPokerok session record error: database contains duplicates.");
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // New rows are added only after every record was checked, so a throw inside the loop
            // adds none.
            unitOfWork.GGPokerokSessionRecords.AddRange(dataRecords);
            unitOfWork.Complete();

            return dataRecords;
        }

        private void UpdateAuditDataCoverage(int screenNameId, DateTime fromDateUtc, DateTime toDateUtc, IUnitOfWork unitOfWork)
        {
            // UpdateAuditHistoryCoverage receives the adjusted range converted back to EST.
            new DataImportFacade().UpdateAuditHistoryCoverage(screenNameId, fromDateUtc.UtcToEst(), toDateUtc.UtcToEst(), unitOfWork);
        }
    }
}
