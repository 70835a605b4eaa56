/*
 * Imports PokerStars hand histories from a password-protected archive holding one hand file.
 * PokerStarsArchiveSingleFileHandler extracts that file to a temporary file, which is parsed,
 * given a screen name and, when requested, filtered through DataImportFacade. Failures other than
 * cancellation are recorded in exceptions and as one line in sb, and tournsWithNoSummary is always
 * returned empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class PokerStarsHHArchiveSingleFileImportStrategy : HandHistoryImportStrategy
    {
        public PokerStarsHHArchiveSingleFileImportStrategy(string sourceFilePath, string password):base(sourceFilePath)
        {
            Password = password;
        }

        public string Password { get; }

        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb,
            bool crmDbFilter, string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>();
            string strHandHistoryTempFileName=String.Empty;
            List<HandHistory> result = new List<HandHistory>();
            try
            {
                try
                {
                    var zipHandler = new PokerStarsArchiveSingleFileHandler();
                    strHandHistoryTempFileName = zipHandler.Unzip(_sourceFilePath, Password);
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("zip error: " + exMsg);
                    exceptions.Add(ex);
                }

                // Any entry in exceptions, including ones present on entry, skips parsing and
                // leaves the result empty.
                if (exceptions.Count == 0)
                {
                    try
                    {
                        var hhResult = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(strHandHistoryTempFileName);
                        // The name comes from the first hand whose hero is named; only when none
                        // is named does the default apply.
                        string screenName = hhResult.Hands.FirstOrDefault(x => x.Hero?.PlayerName != null)?.Hero.PlayerName;
                        if (screenName == null)
                        {
                            if (defaultScreenName == null)
                                throw new Exception("Hand history contains no screenname");
                            screenName = defaultScreenName;
                            UpdateHandHistoryHero(screenName, hhResult.Hands);
                        }
                        log.ScreenName = screenName;

                        // The log line below compares the hand counts before and after this
                        // filter.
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

            }
            finally
            {
                try
                {
                    // There is no File.Exists check, so if extraction failed the path is still
                    // empty. File.Delete then throws, and a "delete temp file error" line is added
                    // next to the zip error.
                    File.Delete(strHandHistoryTempFileName);
                }
                catch(Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + exMsg);
                    exceptions.Add(ex);
                }
            }
            return result;
        }
    }
}
