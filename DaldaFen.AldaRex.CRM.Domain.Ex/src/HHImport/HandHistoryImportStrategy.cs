/*
 * Chooses a hand-history import strategy from a file's extension and, for archives, from a series
 * of content probes. It then runs a two-part import: a subclass parses the file into hands, and
 * this base class turns each hand into a ParserHand and calculates it in parallel. Errors pass
 * through the shared exceptions list and summary text through the StringBuilder. Each stage runs
 * only while that list is still empty, so a parse failure means no calculation is done.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers;
using DaldaFen.AldaRex.DLL.CalroVel;

using HandHistories.Objects.Hand;
using HandHistories.Parser.Facade;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public abstract class HandHistoryImportStrategy
    {
        protected string _sourceFilePath;

        /// <summary>
        /// Part 1 Parse
        /// </summary>
        public abstract List<HandHistory> ParseHandHistory(out List<long?> tournsWithNoSummary, ref List<Exception> exceptions, ref DataImportLog log, ref StringBuilder sb, bool crmDbFilter, string defaultScreenName);

        /// <summary>
        /// The extension is lower-cased before it is compared, so "HAND.TXT" is treated as a text
        /// file. Any extension other than .txt, .xml, .zip or .rar throws.
        /// </summary>
        public static HandHistoryImportStrategy Create(string sourceFilePath, string archivePassword)
        {
            if(Path.GetExtension(sourceFilePath).ToLower() == ".txt")
                return new PokerStarsHHTextFileImportStrategy(sourceFilePath);
            if(Path.GetExtension(sourceFilePath).ToLower() == ".xml")
                return new IPokerHHTextFileImportStrategy(sourceFilePath);

            if(Path.GetExtension(sourceFilePath).ToLower() == ".zip"
               || Path.GetExtension(sourceFilePath).ToLower() == ".rar")
            {
                // Archive probes run in this order, each with the password, and the first match
                // wins. An archive that several probes would accept goes to the earliest one.
                if(WinamaxArchiveHandler.IsWinamaxArchive(sourceFilePath, archivePassword)) return new WinamaxHHArchiveImportStrategy(sourceFilePath, archivePassword);
                if(PokerStarsArchiveSingleFileHandler.IsPokerStarsSingleFileArchive(sourceFilePath, archivePassword)) return new PokerStarsHHArchiveSingleFileImportStrategy(sourceFilePath, archivePassword);
                if(PokerStarsArchiveMultiFileHandler.IsPokerStarsMultiFileArchive(sourceFilePath, archivePassword)) return new PokerStarsHHArchiveMultiFileImportStrategy(sourceFilePath, archivePassword);
                if(PokerStarsArchiveMultiFileNumHandler.IsPokerStarsMultiFileNumArchive(sourceFilePath, archivePassword)) return new PokerStarsHHArchiveMultiFileNumImportStrategy(sourceFilePath, archivePassword);
                // A GGPokerok archive is recognised but never imported here: it always ends in an
                // exception.
                if(GGPokerokArchiveHandler.IsGGPokerokArchive(sourceFilePath, archivePassword)) throw new Exception("GGPokerok audit/session data must be imported first. Make sure it's true!");
                if(IPokerArchiveMultiFileHandler.IsIPokerArchive(sourceFilePath, archivePassword)) return new IPokerHHArchiveMultiFileImportStrategy(sourceFilePath, archivePassword);

                throw new Exception("Can't find handler for this archive.");
            }

            throw new Exception("Not expected file extension.");
        }

        protected HandHistoryImportStrategy(string sourceFilePath) { _sourceFilePath = sourceFilePath; }

        /// <summary>
        /// ParseHandHistory is always called with crmDbFilter set to true. If exceptions has
        /// entries on entry, parsing is skipped, tournsWithNoSummary is set to an empty list and an
        /// empty result is returned.
        /// </summary>
        public List<DataImportFacade.ParserHand> ParseHandHistoryAndCalculate(
            PokerTrackerEnum chipEvAlgorithm,
            out List<long?> tournsWithNoSummary,
            ref List<Exception> exceptions,
            ref DataImportLog log,
            ref StringBuilder sb,
            string defaultScreenName)
        {
            var hh = new List<HandHistory>();
            if(exceptions.Count == 0)
                hh = ParseHandHistory(out tournsWithNoSummary, ref exceptions, ref log, ref sb, true, defaultScreenName);
            else
                tournsWithNoSummary = new List<long?>();

            // Part 2 calculations
            return exceptions.Count == 0 ? CalculateHands(hh, chipEvAlgorithm, ref exceptions, ref sb) : new List<DataImportFacade.ParserHand>();
        }

        private List<DataImportFacade.ParserHand> CalculateHands(List<HandHistory> hh, PokerTrackerEnum chipEvAlgorithm, ref List<Exception> exceptions, ref StringBuilder sb)
        {
            List<DataImportFacade.ParserHand> resHands = new List<DataImportFacade.ParserHand>();

            // The loop body runs on several threads at once, so the results are collected in
            // concurrent collections and come back in no fixed order relative to hh.
            var resHandsBag = new ConcurrentBag<DataImportFacade.ParserHand>();
            var errorHands = new ConcurrentBag<long>();
            var errors = new ConcurrentQueue<Exception>();
            var parallelOptions = new ParallelOptions {MaxDegreeOfParallelism = Environment.ProcessorCount};
            Parallel.ForEach(hh, parallelOptions, x =>
            {
                try
                {
                    var p = new DataImportFacade.ParserHand(x);
                    p.Calculate(chipEvAlgorithm);
                    resHandsBag.Add(p);
                }
                catch(Exception ex)
                {
                    // A failing hand is recorded and skipped instead of stopping the loop, so one
                    // bad hand costs only itself.
                    errors.Enqueue(new Exception($"hand# {x.HandId}", ex));
                    errorHands.Add(x.HandId);
                }
            });
            // Only successful hands enter the bag, but any hand whose HandId also appears among
            // the failures is dropped as well. If two hands share an id and one of them fails,
            // both are excluded.
            resHands =
                resHandsBag.Where(x => !errorHands.Contains(x.Hand.HandId)).ToList();

            if(errorHands.Count > 0)
            {
                exceptions.Add(new AggregateErrorHandsException(errors));
                // This reports the number of input hands minus the number kept. For example, 100
                // hands with 3 dropped gives "calc error: hands 3".
                sb.AppendLine($"calc error: hands {hh.Count - resHands.Count}");
            }

            return resHands;
        }

        /// <summary>
        /// Makes screenName the hero of every hand. All checks run before any assignment, so when
        /// it throws no hand has been changed. An empty list passes every check and changes
        /// nothing.
        /// </summary>
        protected void UpdateHandHistoryHero(string screenName, List<HandHistory> hands)
        {
            if(string.IsNullOrWhiteSpace(screenName))
                throw new ArgumentException("Update hh hero: hero name can't be null.");
            if(hands == null)
                throw new ArgumentException("Update hh hero: hands collection can't be empty.");
            if(hands.Any(h => h.Hero != null))
                throw new Exception("Update hh hero: can't update hero because it's not a null.");
            if(hands.Any(h => h.Players[screenName] == null))
                throw new Exception("Update hh hero: can't update hero because player doesn't exist.");

            hands.ForEach(h =>
            {
                h.Hero = h.Players[screenName];
            });
        }
    }
}
