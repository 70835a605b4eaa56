/*
 * Imports Winamax tournament data from one archive. Two temporary text files are extracted from
 * it: one is parsed as hand histories, the other as tournament summaries, and the two are joined
 * by tournament id. The override also settles the hero name, can filter hands, writes progress
 * lines to the StringBuilder and stores a prize-pool multiplier on each hand. The second overload
 * hands the summaries back to the caller instead. Both record failures in the exceptions list
 * rather than throwing, except for cancellation, and delete both temporary files in finally.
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
    public class WinamaxHHArchiveImportStrategy : HandHistoryImportStrategy
    {
        public WinamaxHHArchiveImportStrategy(string sourceFilePath, string password) : base(sourceFilePath)
        {
            Password = password;
        }

        public string Password { get; }

        /// <summary>
        /// Extraction, parsing and cleanup each catch their own errors, add them to exceptions and
        /// note them in sb, so the caller reads the outcome from those lists. If any step fails
        /// before results is assigned, an empty list is returned.
        /// </summary>
        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter, string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>();
            // Both paths start empty so the finally block can tell when extraction never produced
            // a file; File.Exists returns false for an empty path.
            string sumResult = String.Empty;
            string handHistory = String.Empty;
            var results = new List<HandHistory>();

            try
            {
                try
                {
                    var unzipper = new WinamaxArchiveHandler();

                    // Called once with the default flag and once with false; the first path is
                    // parsed as hand histories below and the second as summaries.
                    handHistory = unzipper.Unzip(_sourceFilePath, Password);
                    sumResult = unzipper.Unzip(_sourceFilePath, Password, false);
                }
                catch (Exception e)
                {
                    // Newline characters are split out and joined with spaces so the message stays
                    // on one sb line, e.g. "a\r\nb" becomes "a  b".
                    var printMsg = String.Join(" ", e.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("zip error: " + printMsg);
                    exceptions.Add(e);
                }
                


                // Checks the whole list, which is passed by ref, so entries the caller added
                // earlier also cause parsing to be skipped.
                if (exceptions.Count == 0)
                {
                    try
                    {
                        var result = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(handHistory);
                        var tms = HandHistoryParserFacade.GetNewInstance.ParseTournamentSummary(sumResult, SiteName.Winamax);

                        // The hero name comes from the first hand that has one. If no hand has
                        // one, defaultScreenName is passed to UpdateHandHistoryHero with the
                        // hands; with no default, the thrown exception is recorded as a parse
                        // error below.
                        var heroName = result.Hands.FirstOrDefault(x => x.Hero?.PlayerName != null)?.Hero.PlayerName;

                        if (heroName == null)
                        {
                            if (defaultScreenName != null)
                            {
                                heroName = defaultScreenName;
                                UpdateHandHistoryHero(heroName, result.Hands);
                            }
                            else
                            {
                                throw new Exception("Hand history contains no screenname");
                            }
                        }

                        log.ScreenName = heroName;

                        results = crmDbFilter ? DataImportFacade.FilterOutHandHistory(result.Hands, heroName, PokerRoomEnum.Winamax) : result.Hands;

                        sb.AppendLine($"parse: total {result.Hands.Count}, pass {results.Count}, err {result.Errors.Count}");

                        // Starts with every summary id. Each id matched by a hand group is removed
                        // once, so what remains are summaries that have no hands.
                        var tournWithNoHH = tms.Select(x => x.TournId).ToList();

                        foreach (var tourn in result.Hands.GroupBy(x => x.TournamentId))
                        {
                            var ts = tms.FirstOrDefault(s => s.TournId == tourn.Key);
                            if (ts == null)
                            {
                                tournsWithNoSummary.Add(tourn.Key);
                                continue;
                            }
                            tournWithNoHH.Remove(ts.TournId);
                            
                            // Winnings are set only on the hero of the first hand of each
                            // tournament that names a hero, and become null when the hero's
                            // name is missing from the summary's players.
                            var hero = tourn.FirstOrDefault(x => x.Hero != null)?.Hero;
                            if (hero != null)
                            {
                                hero.Winnings = ts.Players.FirstOrDefault(p => p.PlayerName == hero.PlayerName)?.Winnings;
                            }

                            // The multiplier is the prize pool divided by the total buy-in, e.g.
                            // 20 over 10 gives 2, and it is set on every hand of the tournament.
                            // For a zero buy-in the step is skipped and the hands keep their
                            // current value.
                            if (ts.Buyin.TotalBuyin() != 0)
                            {
                                var multiplier = ts.PrizePoolAmount / ts.Buyin.TotalBuyin();
                                foreach (var h in tourn)
                                {
                                    h.Extras.WinamaxMultiplier = (double)multiplier;
                                }
                            }
                        }

                        
                        if (tournsWithNoSummary.Count > 0)
                        {
                            sb.AppendLine($"ts not exist ({tournsWithNoSummary.Count}): {string.Join(", ", tournsWithNoSummary)}");
                        }

                        if (tournWithNoHH.Count > 0)
                        {
                            sb.AppendLine($"hh not exist ({tournWithNoHH.Count}): {string.Join(", ", tournWithNoHH)}");
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation reaches the caller instead of being logged, and the finally
                        // block still removes the temp files.
                        throw;
                    }
                    catch (Exception e)
                    {
                        var printMsg = String.Join(" ", e.Message.Split(Environment.NewLine.ToArray()));
                        sb.AppendLine("parse error: " + printMsg);
                        exceptions.Add(e);
                    }
                }
            }
            finally
            {
                // Each delete has its own try, so a failure on the summary file still lets the
                // hand-history file be removed.
                try
                {
                    if (File.Exists(sumResult))
                    {
                        File.Delete(sumResult);
                    }
                }
                catch (Exception e)
                {
                    var printMsg = String.Join(" ", e.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + printMsg);
                    exceptions.Add(e);
                }

                try
                {
                    if (File.Exists(handHistory))
                    {
                        File.Delete(handHistory);
                    }
                }
                catch (Exception e)
                {
                    var printMsg = String.Join(" ", e.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + printMsg);
                    exceptions.Add(e);
                }
            }

            return results;
        }

        /// <summary>
        /// Does the same extraction, parsing and winnings step as the override, but without the
        /// hero check, filtering, multipliers or sb logging. The parsed summaries go out through
        /// sumResult and the hands are returned.
        /// </summary>
        public List<HandHistory> ParseHandHistory(out List<TournSummary> sumResult, ref List<Exception> exceptions)
        {
            sumResult = new List<TournSummary>();
            List<long?> tournsWithNoSummary = new List<long?>();
            string handHistoryPath = string.Empty;
            string sumResultPath = string.Empty;
            var states = new List<HandHistory>();

            try
            {
                try
                {
                    var unzipper = new WinamaxArchiveHandler();

                    handHistoryPath = unzipper.Unzip(_sourceFilePath, Password);
                    sumResultPath = unzipper.Unzip(_sourceFilePath, Password, false);
                }
                catch (Exception e)
                {
                    var printMsg = string.Join(" ", e.Message.Split(Environment.NewLine.ToArray()));
                    exceptions.Add(e);
                }

                if (exceptions.Count == 0)
                {
                    try
                    {
                        var result = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(handHistoryPath);
                        sumResult = HandHistoryParserFacade.GetNewInstance.ParseTournamentSummary(sumResultPath, SiteName.Winamax);

                        states = result.Hands;

                        var tournWithNoHH = sumResult.Select(x => x.TournId).ToList();

                        foreach (var tourn in result.Hands.GroupBy(x => x.TournamentId))
                        {
                            var ts = sumResult.FirstOrDefault(s => s.TournId == tourn.Key);
                            if (ts == null)
                            {
                                tournsWithNoSummary.Add(tourn.Key);
                                continue;
                            }
                            tournWithNoHH.Remove(ts.TournId);

                            var hero = tourn.FirstOrDefault(x => x.Hero != null)?.Hero;
                            if (hero != null)
                            {
                                hero.Winnings = ts.Players.FirstOrDefault(p => p.PlayerName == hero.PlayerName)?.Winnings;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        exceptions.Add(e);
                    }
                }
            }
            finally
            {
                // There is no File.Exists check here. If extraction failed, a path is still empty
                // and File.Delete throws for it, and that exception is added to the list too.
                try
                {
                    File.Delete(handHistoryPath);
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }

                try
                {
                    File.Delete(sumResultPath);
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }
            }

            return states;
        }
    }
}
