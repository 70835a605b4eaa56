/*
 * Imports PokerStars hand histories straight from a text file, with no extraction and no temporary
 * file. The file at the source path is parsed, given a screen name and, when requested, filtered.
 * Errors other than cancellation are recorded in exceptions and sb, and tournsWithNoSummary is
 * always empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class PokerStarsHHTextFileImportStrategy : HandHistoryImportStrategy
    {
        public PokerStarsHHTextFileImportStrategy(string sourceFilePath):base(sourceFilePath)
        {
            
        }

        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter,
            string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>();
            List<HandHistory> result = new List<HandHistory>();

            // Parsing runs only when the caller's exceptions list is empty; otherwise an empty
            // list is returned and nothing is logged.
            if (exceptions.Count == 0)
            {
                try
                {
                    var hhResult = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(_sourceFilePath);


                    // The default name is used only when no hand names a hero. With no default
                    // either, the exception below becomes a parse error line and the result stays
                    // empty.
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


                    sb.AppendLine($"parse: total {hhResult.Hands.Count}, pass {result.Count}, err {hhResult.Errors.Count}");
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("parse error: " + exMsg);
                    exceptions.Add(ex);
                }
            }
            return result;
        }
    }
}
