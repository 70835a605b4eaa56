/*
 * Imports a password-protected hand-history archive for one screen name. ParseHandHistory unzips
 * the archive to a temporary file and parses it. It then renames the hero to the given screen name
 * and, through CombineStrategy, adds buyins and winnings taken from session records and tournament
 * descriptions read from the database. Unzip, parse and cleanup errors are added to the caller's
 * exceptions list and summarized in the StringBuilder rather than thrown; a missing screen name
 * and cancellation are the exceptions. The temporary file is deleted in every outcome, and the
 * hands that pass the optional CRM database filter are returned.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using DaldaFen.AldaRex.DLL.Tools.DateTimeHelpers;
using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;
using HandHistories.Objects.Players;
using DaldaFen.AldaRex.CRM.Domain.Persistence;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class GGPokerokArchiveImportStrategy : HandHistoryImportStrategy
    {
        public GGPokerokArchiveImportStrategy(string sourceFilePath, string password)
            :base(sourceFilePath)
        {
            Password = password;
        }
         
        public string Password { get; }

        /// <summary>
        /// tournsWithNoSummary is always set to an empty list here. After an unzip or parse error
        /// the returned list is empty.
        /// </summary>
        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, 
            ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter, string defaultScreenName = null)
        {
            if (string.IsNullOrWhiteSpace(defaultScreenName))
            {
                throw new ArgumentNullException(nameof(defaultScreenName));
            }

            tournsWithNoSummary = new List<long?>();

            string tempFileName = string.Empty;
            var hhPassed = new List<HandHistory>();

            try
            {
                try
                {
                    var zipper = new GGPokerokArchiveHandler();
                    tempFileName = zipper.Unzip(_sourceFilePath, Password, true);
                }
                catch (Exception ex)
                {
                    // Splits on each newline character and joins with spaces, so the log entry
                    // stays on one line.
                    var errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("zip error: " + errMsg);
                    exceptions.Add(ex);
                }
                // Parsing runs only when the caller's exceptions list is empty, so an error
                // already in it before this call also skips parsing.
                if (exceptions.Count == 0)
                {
                    try
                    {
                        HandHistoryResult handsParsed = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(tempFileName);
                        log.ScreenName = defaultScreenName;

                        SetHeroScreenName(defaultScreenName, handsParsed.Hands);

                        // Hands of disconnected tournaments are removed from handsParsed.Hands
                        // here, so they are missing from both the counts and the result.
                        List<CombineMismatch> hadsMatchErrors = UpdateHandHistoryWithBuyinsAndWinnings(defaultScreenName, handsParsed.Hands);

                        // Not all tournaments have buyin amount
                        if (handsParsed.Hands.Any(x => x.GameDescription.Buyin == null))
                        {
                            // Any hand still without a buyin fails the whole parse step. The
                            // message lists the tournament ids together with their count.
                            var tournsWithoutBuyin = handsParsed.Hands.Where(x => x.GameDescription.Buyin == null).GroupBy(x => x.TournamentId).Select(x => x.Key).Distinct().ToList();
                            throw new Exception(string.Format("No buyin tournaments ({0}): {1}", tournsWithoutBuyin.Count, string.Join(", ", tournsWithoutBuyin)));
                        }

                        // Mismatches do not stop the import; they are only logged.
                        sb.AppendLine(string.Format("tournaments with now winnings ({0}): {1}", hadsMatchErrors.Count, string.Join(", ", hadsMatchErrors.Select(x => x.ErrorMessage))));

                        // With crmDbFilter set, the hands are filtered through DataImportFacade
                        // for this screen name and GGPoker; otherwise every parsed hand passes.
                        hhPassed = crmDbFilter ?
                            DataImportFacade.FilterOutHandHistory(handsParsed.Hands, defaultScreenName, PokerRoomEnum.GGPoker) :
                            handsParsed.Hands;
                        sb.AppendLine(string.Format("parse: total {0}, pass {1}, err {2}", handsParsed.Hands.Count, hhPassed.Count, handsParsed.Errors.Count));
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown rather than logged, and the finally block still
                        // deletes the temporary file.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        var errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                        sb.AppendLine("parse error: " + errMsg);
                        exceptions.Add(ex);
                    }
                }
            }
            finally
            {
                try
                {
                    // tempFileName stays empty when unzip failed, so there is nothing to delete.
                    if (!string.IsNullOrEmpty(tempFileName))
                    {
                        File.Delete(tempFileName);
                    }
                }
                catch (Exception ex)
                {
                    var errMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + errMsg);
                    exceptions.Add(ex);
                }
            }

            return hhPassed;
        }

        private void SetHeroScreenName(string screenName, List<HandHistory> hands)
        {
            // Actions whose player name is the literal "Hero" are renamed along with the hero, so
            // the hero and those actions share the given screen name.
            hands.ForEach(hh =>
            {
                hh.Hero.PlayerName = screenName;
                hh.HandActions.Where(x => x.PlayerName == "Hero").ToList().ForEach(ha =>
                {
                    ha.PlayerName = screenName;
                });
            });
        }

        private List<CombineMismatch> UpdateHandHistoryWithBuyinsAndWinnings(string screenName, List<HandHistory> hands)
        {
            // Session records are fetched for the hand date range widened by one day on each side.
            // For example, hands from 10:00 to 18:00 EST on one day give a window from the
            // previous day through the next day, in UTC epoch milliseconds.
            var minDate = hands.Min(x => x.DateOfHandUtc).EstToUtc().AddDays(-1);
            var maxDate = hands.Max(x => x.DateOfHandUtc).EstToUtc().AddDays(+1);

            IBuyinProvider buyinProvider;
            var fromTimeMillisecondsUtc = minDate.ToEpochTimeMilliseconds();
            var toTimeMillisecondsUtc = maxDate.ToEpochTimeMilliseconds();
            List<GGPokerokSessionRecord> gGPokerokSessionRecords;

            // All database reads happen inside this scope; CombineStrategy later works only on the
            // loaded lists.
            using (var unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var curScreenName = GetGGPokerokScreenName(screenName, unitOfWork);

                gGPokerokSessionRecords = unitOfWork.GGPokerokSessionRecords.GetRecords(curScreenName.Id, fromTimeMillisecondsUtc, toTimeMillisecondsUtc, false).ToList();

                var tournDescriptions = unitOfWork.TournDescriptions.GetAll(true).ToList();
                // Enumerates each description's MultipliersSetups while the context is still open,
                // so the buyin provider can use them after disposal.
                tournDescriptions.ForEach(x => { var y = x.MultipliersSetups.ToList(); });

                buyinProvider = new GGPokerokBuyinProvider(tournDescriptions);
            }

            var strategy = new CombineStrategy(buyinProvider);
            return strategy.Combine(hands, gGPokerokSessionRecords);
        }

        private ScreenName GetGGPokerokScreenName(string screenName, Core.IUnitOfWork unitOfWork)
        {
            // Exactly one active GGPoker screen name with this name must exist. Zero, or two or
            // more, throw, and ParseHandHistory records that as a parse error.
            var screenNames = unitOfWork.ScreenNames.Find(x => x.Name == screenName, false).Where(x => x.PokerRoom == PokerRoomEnum.GGPoker).Where(x => x.IsActive).ToList();

            if (screenNames.Count == 0)
            {
                throw new Exception("Screen name " + screenName + " is not active or doesn't exist.");
            }
            if (screenNames.Count >= 2)
            {
                throw new Exception("Multiple same screen names are not allowed: " + screenName + ".");
            }
            return screenNames.Single();
        }
    }
}
