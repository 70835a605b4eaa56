/*
 * Parses an iPoker XML hand-history file into hands and removes hands with missing data. It then
 * works out the hero's screen name and, when the CRM filter is on, filters the hands for that
 * name. Failures other than cancellation are added to the shared exceptions list and the summary
 * text instead of being thrown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;

using System;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class IPokerHHTextFileImportStrategy : HandHistoryImportStrategy
    {
        public IPokerHHTextFileImportStrategy(string sourceFilePath) : base(sourceFilePath) { }

        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter, string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>(); // it's not needed for ipoker
            List<HandHistory> hh = new List<HandHistory>(); // filtered hh
            // Parsing runs only if no earlier error exists; otherwise the empty list is returned.
            if(exceptions.Count == 0)
            {
                try
                {
                    HandHistoryResult parseRes = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(_sourceFilePath);
                    // Hands with missing data are removed before the hero lookup, so the screen
                    // name comes from a usable hand. Without the CRM filter no database is read:
                    // the DTO form runs with no screen names or descriptions.
                    var tournsWithNoBuyin = new List<long?>();
                    parseRes.Hands = crmDbFilter
                        ? IPokerImportStrategyHelper.FilterMissedDataHands(parseRes.Hands, ref sb)
                        : IPokerImportStrategyHelper.FilterMissedDataHands(parseRes.Hands, new List<ScreenNameDTO>(), new List<TournamentDescriptionDTO>(), ref tournsWithNoBuyin, ref sb);
                    // The first hand with a named hero supplies the screen name for the whole
                    // file.
                    string screenName = parseRes.Hands.FirstOrDefault(x => x.Hero?.PlayerName != null)?.Hero.PlayerName;
                    if(screenName == null)
                    {
                        // If no hand has a hero, the default name is set as hero in every hand.
                        // The base helper throws if any hand lacks that player.
                        if(defaultScreenName != null)
                        {
                            screenName = defaultScreenName;
                            UpdateHandHistoryHero(screenName, parseRes.Hands);
                        }
                        else
                            throw new Exception("Hand history contains no screenname");
                    }

                    log.ScreenName = screenName;
                    // Without the CRM filter, every hand that passed the missing-data filter is
                    // returned unchanged.
                    hh = crmDbFilter
                        ? DataImportFacade.FilterOutHandHistory(parseRes.Hands, screenName, PokerRoomEnum.IPoker)
                        : parseRes.Hands;
                    // "total" counts the hands left after the missing-data filter, not the raw
                    // parse.
                    sb.AppendLine($"parse: total {parseRes.Hands.Count}, pass {hh.Count}, err {parseRes.Errors.Count}");
                }
                catch(OperationCanceledException)
                {
                    // Cancellation is rethrown so that it ends the import instead of being logged
                    // as a parse error.
                    throw;
                }
                catch(Exception exc)
                {
                    // The message is split on each newline character and joined with spaces,
                    // keeping the log entry on one line. Where NewLine is "\r\n", "a\r\nb" becomes
                    // "a  b".
                    var message = string.Join(" ", exc.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("parse error: " + message);
                    exceptions.Add(exc);
                }
            }

            return hh;
        }
    }
}
