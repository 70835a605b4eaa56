/*
 * Unzips a password-protected iPoker archive into one temporary file with
 * IPokerArchiveMultiFileHandler, parses it with the HandHistories parser facade, filters the
 * parsed hands and returns them. The temporary file is deleted in a finally block. Failures while
 * unzipping, parsing or deleting are added to the caller's exceptions list and mostly also written
 * to sb, instead of being thrown. The exception is OperationCanceledException raised while
 * parsing, which is rethrown. Parsing runs only when the exceptions list is empty, so entries the
 * caller passed in also stop it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;


namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class IPokerHHArchiveMultiFileImportStrategy : HandHistoryImportStrategy
    {
        public IPokerHHArchiveMultiFileImportStrategy(string sourceFilePath, string password) : base(sourceFilePath)
        {
            Password = password;
        }

        public string Password { get; }

        /// <summary>
        /// Resolves the hero's screen name as well as filtering, records it on the log, and writes
        /// a one-line parse summary to sb. tournsWithNoSummary is only set to a new empty list
        /// here.
        /// </summary>
        public override List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter, string defaultScreenName = null)
        {
            tournsWithNoSummary = new List<long?>();
            // Starting empty means that if unzipping fails, the finally block's File.Exists check
            // is false and no delete is attempted.
            var tempfile = string.Empty;
            var hh = new List<HandHistory>();

            try
            {
                try
                {
                    var handler = new IPokerArchiveMultiFileHandler();
                    tempfile = handler.Unzip(_sourceFilePath, Password, true);
                }
                catch (Exception ex)
                {
                    // Splits on each newline character separately and rejoins with spaces, so the
                    // message stays on one log line; with a CR LF newline "a\r\nb" becomes "a  b",
                    // with two spaces.
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("zip error: " + exMsg);
                    exceptions.Add(ex);
                }

                // Skips parsing after an unzip failure, or if the caller's list already held
                // exceptions; hh then stays empty.
                if (exceptions.Count == 0)
                {
                    HandHistoryResult result;

                    try
                    {
                        result = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(tempfile);
                        result.Hands = IPokerImportStrategyHelper.FilterMissedDataHands(result.Hands, ref sb);
                        // Takes the hero name from the first hand that has one. If no hand has
                        // one, the default name is written into every hand as hero. With no
                        // default, the exception thrown is caught below, logged as a parse error,
                        // and the method returns an empty list.
                        var screenName = result.Hands.FirstOrDefault(x => x.Hero?.PlayerName != null)?.Hero.PlayerName;
                        if (screenName == null)
                        {
                            if (defaultScreenName != null)
                            {
                                screenName = defaultScreenName;
                                UpdateHandHistoryHero(screenName, result.Hands);
                            }
                            else
                                throw new Exception("Hand history contains no screenname");
                        }
                        log.ScreenName = screenName;
                        // With crmDbFilter set, only hands passed by the CRM database filter for
                        // this screen name and room are returned, so pass can be lower than total.
                        hh = crmDbFilter ? DataImportFacade.FilterOutHandHistory(result.Hands, screenName, PokerRoomEnum.IPoker) : result.Hands;
                        // For example, 10 parsed hands of which 8 pass and 1 parser error log
                        // "parse: total 10, pass 8, err 1".
                        sb.AppendLine(string.Format("parse: total {0}, pass {1}, err {2}", result.Hands.Count, hh.Count, result.Errors.Count));
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation propagates to the caller unlogged; the finally block below
                        // still removes the temporary file.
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
                    // Runs on success, on logged failures and on cancellation alike; a failed
                    // delete is logged and collected rather than replacing the result.
                    if (File.Exists(tempfile))
                    {
                        File.Delete(tempfile);
                    }
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + exMsg);
                    exceptions.Add(ex);
                }
            }

            // An empty list is returned whenever unzipping or parsing failed.
            return hh;
        }

        /// <summary>
        /// Not an override. It filters through the screen-name and tournament-description overload,
        /// which may add to tournsWithNoBuyin. It does no hero-name resolution and writes no parse
        /// summary, and an unzip failure is collected without being written to sb.
        /// </summary>
        public List<HandHistory> ParseHandHistory(ref List<Exception> exceptions, ref StringBuilder sb, ref List<long?> tournsWithNoBuyin, List<ScreenNameDTO> screenNames, List<TournamentDescriptionDTO> descriptions)
        {
            var tempfile = string.Empty;
            var hh = new List<HandHistory>();

            try
            {
                try
                {
                    var handler = new IPokerArchiveMultiFileHandler();
                    tempfile = handler.Unzip(_sourceFilePath, Password, true);
                }
                catch (Exception ex)
                {
                    // Unlike the override, the unzip error is not written to sb; it only blocks
                    // parsing through the count check below.
                    exceptions.Add(ex);
                }
                if (exceptions.Count == 0)
                {
                    try
                    {
                        var result = HandHistoryParserFacade.GetNewInstance.ParseHandHistory(tempfile);
                        // The helper's output is returned directly, with no CRM database
                        // filtering.
                        hh = IPokerImportStrategyHelper.FilterMissedDataHands(result.Hands, screenNames, descriptions, ref tournsWithNoBuyin, ref sb);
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
                    if (File.Exists(tempfile))
                    {
                        File.Delete(tempfile);
                    }
                }
                catch (Exception ex)
                {
                    var exMsg = string.Join(" ", ex.Message.Split(Environment.NewLine.ToArray()));
                    sb.AppendLine("delete temp file error: " + exMsg);
                    exceptions.Add(ex);
                }
            }

            return hh;
        }
    }
}
