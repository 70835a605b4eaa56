/*
 * Imports PokerStars tournament hand histories from a password-protected archive. The archive is
 * extracted twice into temporary files: one is parsed as hands and the other as tournament
 * summaries. Each tournament's hands are then matched to its summary, and the summary's winnings
 * are copied onto the hero. Errors do not reach the caller: each one goes into the shared
 * exceptions list and, in the override, onto one line of the StringBuilder; only
 * OperationCanceledException escapes. Temporary files are deleted in finally blocks whatever
 * happened before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Tournament;
using HandHistories.Parser.Facade;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class PokerStarsHHArchiveMultiFileImportStrategy : HandHistoryImportStrategy
    {
        public PokerStarsHHArchiveMultiFileImportStrategy(string sourceFilePath, string password):base(sourceFilePath)
        {
            Password = password;
        }

        public string Password { get; }

        /// <summary>
        /// Returns the parsed hands, filtered when crmDbFilter is true, and reports tournaments
        /// that have hands but no summary through tournsWithNoSummary. If a step fails, the result
        /// is the empty list created below or the hands assigned before the failure, and the cause
        /// is in exceptions and sb.
        /// </summary>
        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions,ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter,
            string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>();
            // Both names start empty. If an extraction fails, its name stays empty, File.Exists
            // returns false for it, and the finally block skips that file.
            string strTourntmentsTempFileName=String.Empty, strHandHistoryTempFileName=String.Empty;
            List<HandHistory> result = new List<HandHistory>();
            try
            {
                try
                {
                    var zipHandler = new PokerStarsArchiveMultiFileHandler();
                    // The call with false yields the file parsed as tournament summaries, and the
                    // default call yields the hand file. If the second call throws, the first file
                    // already exists and is still removed in finally.
                    strTourntmentsTempFileName = zipHandler.Unzip(_sourceFilePath, Password, false);
                    strHandHistoryTempFileName = zipHandler.Unzip(_sourceFilePath, Password);
                }
                catch (Exception ex)
                {
                    // Splitting on each character of Environment.NewLine and joining with spaces
                    // keeps the message on one log line. On Windows "a\r\nb" becomes "a  b", with
                    // two spaces from the empty piece between \r and \n.
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("zip error: " + exMsg);
                    exceptions.Add(ex);
                }

                // The check counts every entry, including any the caller passed in, so a non-empty
                // list on entry skips parsing and returns an empty result.
                if (exceptions.Count == 0)
                {
                    try
                    {
                        var hhResult = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(strHandHistoryTempFileName);
                        var summeries = HandHistoryParserFacade.GetNewInstance
                            .ParseTournamentSummary(strTourntmentsTempFileName, SiteName.PokerStars);

                        // The screen name comes from the first hand whose hero has a name. With no
                        // such hand and no default, the thrown exception is logged as a parse
                        // error.
                        string screenName = hhResult.Hands.FirstOrDefault(x => x.Hero?.PlayerName != null)?.Hero.PlayerName;
                        if (screenName == null)
                        {
                            if (defaultScreenName == null)
                                throw new Exception("Hand history contains no screenname");
                            screenName = defaultScreenName;
                            UpdateHandHistoryHero(screenName, hhResult.Hands);
                        }
                        log.ScreenName = screenName;

                        result = crmDbFilter ? DataImportFacade.FilterOutHandHistory(hhResult.Hands, screenName, PokerRoomEnum.PokerStars) : hhResult.Hands;
                        
                        // The first two counts compare all parsed hands with those the filter
                        // kept; err is the parser's own error count, separate from the exceptions
                        // list.
                        sb.AppendLine($"parse: total {hhResult.Hands.Count}, pass {result.Count}, err {hhResult.Errors.Count}");
                        // Starts with every summary id, and each id matched by a group of hands is
                        // removed. Example: hands from tournaments 1 and 2 with summaries 2 and 3
                        // leave tournsWithNoSummary [1] and remainsTournaments [3].
                        List<long> remainsTournaments = summeries.Select(x => x.TournId).ToList();
                        // Grouping uses all parsed hands, not the filtered result. Hands with a
                        // null TournamentId form one group whose key equals no summary id, so null
                        // is reported as missing a summary.
                        foreach (var tourn in hhResult.Hands.GroupBy(x => x.TournamentId))
                        {
                            var tournId = tourn.Key;
                            var summary = summeries.FirstOrDefault(s => s.TournId == tournId);
                            if (summary == null)
                            {
                                tournsWithNoSummary.Add(tourn.Key);
                            }
                            else
                            {
                                // Remove drops only the first occurrence, so an id listed in two
                                // summaries still appears in the "hh not exist" line.
                                remainsTournaments.Remove(summary.TournId);
                                // Winnings go only on the hero of the first hand of each
                                // tournament that names a hero. They stay null when the hero's
                                // name is not among the summary players.
                                var hero = tourn.FirstOrDefault(h => h.Hero != null)?.Hero;
                                if (hero != null)
                                    hero.Winnings = summary.Players.FirstOrDefault(p => p.PlayerName == hero.PlayerName)?.Winnings;
                            }
                        }
                        if (tournsWithNoSummary.Count > 0)
                        {
                            sb.AppendLine($"ts not exist ({tournsWithNoSummary.Count}): {string.Join(", ", tournsWithNoSummary)}");
                        }

                        if (remainsTournaments.Count > 0)
                        {
                            sb.AppendLine($"hh not exist ({remainsTournaments.Count}): {string.Join(", ", remainsTournaments)}");
                        }

                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown rather than recorded so it reaches the caller;
                        // the finally block still deletes the temporary files.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                        sb.AppendLine("parse error: " + exMsg);
                        exceptions.Add(ex);
                    }
                }

            }
            finally
            {
                // Each deletion has its own try, so a failure on one file does not stop the other.
                // These failures are added after the result was settled and do not change what is
                // returned.
                try
                {
                    if (File.Exists(strTourntmentsTempFileName))
                        File.Delete(strTourntmentsTempFileName);
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + exMsg);
                    exceptions.Add(ex);
                }

                try
                {
                    if (File.Exists(strHandHistoryTempFileName))
                        File.Delete(strHandHistoryTempFileName);
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + exMsg);
                    exceptions.Add(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every parsed hand with no filtering or logging, and hands the parsed summaries
        /// back through sumResult. It applies the same summary matching and hero winnings as the
        /// override. sumResult stays empty unless summary parsing succeeded, and errors go only
        /// into exceptions.
        /// </summary>
        public List<HandHistory> ParseHandHistory(out List<TournSummary> sumResult, ref List<Exception> exceptions)
        {
            sumResult = new List<TournSummary>();
            List<long?> tournsWithNoSummary = new List<long?>();
            string strTourntmentsTempFileName = string.Empty, strHandHistoryTempFileName = string.Empty;
            List <HandHistory> handHistories = new List<HandHistory>();
            try
            {
                try
                {
                    var zipHandler = new PokerStarsArchiveMultiFileHandler();
                    // Here the hand file is extracted before the summary file, the reverse of the
                    // override.
                    strHandHistoryTempFileName = zipHandler.Unzip(_sourceFilePath, Password);
                    strTourntmentsTempFileName = zipHandler.Unzip(_sourceFilePath, Password, false);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }

                if (exceptions.Count == 0)
                {
                    try
                    {
                        var hhResult = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(strHandHistoryTempFileName);
                        sumResult = HandHistoryParserFacade.GetNewInstance
                            .ParseTournamentSummary(strTourntmentsTempFileName, SiteName.PokerStars);

                        handHistories = hhResult.Hands;
                        List<long> remainsTournaments = sumResult.Select(x => x.TournId).ToList();
                        foreach (var tourn in hhResult.Hands.GroupBy(x => x.TournamentId))
                        {
                            var tournId = tourn.Key;
                            var summary = sumResult.FirstOrDefault(s => s.TournId == tournId);
                            if (summary == null)
                            {
                                tournsWithNoSummary.Add(tourn.Key);
                            }
                            else
                            {
                                remainsTournaments.Remove(summary.TournId);
                                var hero = tourn.FirstOrDefault(h => h.Hero != null)?.Hero;
                                if (hero != null)
                                    hero.Winnings = summary.Players.FirstOrDefault(p => p.PlayerName == hero.PlayerName)?.Winnings;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        exceptions.Add(ex);
                    }
                }
            }
            finally
            {
                // There is no existence check here. If extraction failed before a name was set,
                // the empty path makes File.Delete throw, and that exception is added to
                // exceptions too.
                try
                {
                    File.Delete(strHandHistoryTempFileName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }

                try
                {
                    File.Delete(strTourntmentsTempFileName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
            return handHistories;
        }
    }
}
