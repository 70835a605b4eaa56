/*
 * Imports tournament hand histories from PokerStars or Winamax files into per-hand and
 * per-tournament view models, then computes results, totals and exports. Each import path resets
 * _localHands and _localTournaments, parses the files, keeps only hands that match a cached
 * tournament description for one of the player's screen names, and groups the kept hands into
 * tournaments by table name. The parallel hand, tournament and comparison passes share the
 * _current and _total counters, which report progress. CalculateSummary sums the Tournaments
 * collection into display totals with currency conversion, then adjusts them for the PartyPoker
 * rake share.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Text;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.IO;
    using System.Data;

    using SessionViewModels;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;

    using DLL.CalroVel;

    using HandHistories.Objects.Tournament;
    using HandHistories.Objects.Hand;

    using MoreLinq;

    using NLog;

    using CRM = DaldaFen.AldaRex.CRM.Domain;
    using DTOs = DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
    using Helpers = DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;

    using DevExpress.Xpf.Grid;

    using HandHistories.Objects.GameDescription;

    public partial class HandHistoryViewModel {

        /// <summary>
        /// Parses the files, builds the hands and then the tournaments, and merges in any parsed
        /// tournament summaries. Per-file failures come back as (file, message) pairs rather than
        /// thrown.
        /// </summary>
        private List<ValueTuple<string, string>> ImportPokerStarsHandHistoryCore(IEnumerable<string> files, CRM.ImportDataSource hh, CRM.ImportDataSource audit, CancellationToken token) {
            // New collections are created so each import replaces earlier results instead of
            // merging with them.
            _localHands = new Dictionary<long, HandDetailViewModel>();
            _localTournaments = new List<TournamentDetailViewModel>();

            var parseSession = ParsePokerStarsHandHistory(files);
            AddHandsToLocalHands(parseSession.Item1);
            // Must run after AddHandsToLocalHands, because tournaments are built from the hands
            // already in _localHands.
            AddTournamentsToLocalTournaments(hh, audit);

            _localTournaments.ForEach(y => {
                // The first summary whose TournId equals the tournament number is used;
                // tournaments with no matching summary keep the results computed when they were
                // created.
                var ts = parseSession.Item2.FirstOrDefault(z => z.TournId == y.Number);
                if (ts != null) {
                    y.UpdateWithTournSummary(ts);
                    // Matched tournaments are recalculated with the Client and None sources,
                    // whatever hh and audit were passed in.
                    y.Calculate(CRM.ImportDataSource.Client, CRM.ImportDataSource.None);
                }
            });

            return parseSession.Item3;
        }

        /// <summary>
        /// Shared import step for hands parsed elsewhere: it resets both collections, then fills
        /// them in the same order as the PokerStars path.
        /// </summary>
        private void ImportHandHistoryCore(List<HandHistory> hands, CRM.ImportDataSource hh, CRM.ImportDataSource audit) {
            _localHands = new Dictionary<long, HandDetailViewModel>();
            _localTournaments = new List<TournamentDetailViewModel>();

            AddHandsToLocalHands(hands);
            AddTournamentsToLocalTournaments(hh, audit);
        }

        /// <summary>
        /// Parses each Winamax archive with its password, then imports all their hands at once.
        /// As for PokerStars, a file that fails is only recorded in the returned errors.
        /// </summary>
        private List<ValueTuple<string, string>> ImportWinamaxHandHistoryCore(IEnumerable<string> files, string password) {
            var hands = new List<HandHistory>();
            var errors = new List<ValueTuple<string, string>>();
            foreach (var file in files) {
                try {
                    var content = new StringBuilder();
                    var logger = new CRM.DataImportLog();
                    var errs = new List<Exception>();
                    List<long?> tournsWithNoSummary;
                    // Each file is parsed with the same password, and the list of tournaments
                    // without a summary is discarded.
                    hands.AddRange(CRM.Ex.HHImport.HandHistoryImportStrategy.Create(file, password).ParseHandHistory(out tournsWithNoSummary, ref errs, ref logger, ref content, false, null));
                    // Parser errors are joined into one exception so the file is reported in
                    // errors. The hands from that file were already added above, so a partly
                    // failing file still contributes its hands.
                    if (errs.Count > 0) { throw new Exception(String.Join(" ", errs.Select(e => e.Message))); }
                }
                catch (Exception e) {
                    errors.Add((file, e.Message));
                }
            }
            // Runs even when every file failed; the collections are then reset to empty.
            ImportHandHistoryCore(hands, CRM.ImportDataSource.Client, CRM.ImportDataSource.None);
            return errors;
        }

        /// <summary>
        /// Returns the parsed hands, tournament summaries and per-file errors. A set of several
        /// files recognised as a multi-file PokerStars archive is first zipped into one temporary
        /// file. That file is then parsed by a recursive call, which, having a single file, takes
        /// the per-file branch.
        /// </summary>
        private ValueTuple<List<HandHistory>, List<TournSummary>, List<ValueTuple<string, string>>> ParsePokerStarsHandHistory(IEnumerable<string> files) {
            var hands = new List<HandHistory>();
            var tournsummaries = new List<TournSummary>();
            var errors = new List<ValueTuple<string, string>>();
            // Both archive checks require more than one file, so the recursive call with one
            // zipped file cannot loop back here.
            if (files.Count() > 1 && CRM.Ex.HHImport.ArchiveHandlers.PokerStarsArchiveMultiFileHandler.IsPokerStarsMultiFileArchiveFiles(files.ToList())) {
                var file = String.Empty;
                try {
                    // There is no catch here, so an exception from Zip or the recursive parse
                    // reaches the caller rather than errors.
                    file = new CRM.Ex.HHImport.ArchiveHandlers.PokerStarsArchiveMultiFileHandler().Zip(files.ToList());
                    (hands, tournsummaries, errors) = ParsePokerStarsHandHistory(new List<string>() { file });
                }
                finally {
                    // The temporary zip is deleted even if parsing throws. If Zip itself failed,
                    // file is still empty and File.Exists returns false for it.
                    if (File.Exists(file)) { File.Delete(file); }
                }
            }
            else if (files.Count() > 1 && CRM.Ex.HHImport.ArchiveHandlers.PokerStarsArchiveMultiFileNumHandler.IsPokerStarsMultiFileNumArchiveFiles(files.ToList()))
            {
                var file = String.Empty;
                try {
                    file = new CRM.Ex.HHImport.ArchiveHandlers.PokerStarsArchiveMultiFileNumHandler().Zip(files.ToList());
                    (hands, tournsummaries, errors) = ParsePokerStarsHandHistory(new List<string>() { file });
                }
                finally {
                    if (File.Exists(file)) { File.Delete(file); }
                }
            }
            else {
                foreach (var file in files) {
                    try {
                        var content = new StringBuilder();
                        var logger = new CRM.DataImportLog();
                        var errs = new List<Exception>();
                        // A screen name is passed to the parser only when exactly one active
                        // PartyPoker screen name exists; with none or several, null is passed.
                        var screenNames = PlayerProfile.Instance.ScreenNames.Where(sn => sn.IsActive && sn.PokerRoom == CRM.PokerRoomEnum.PartyPoker).ToList();
                        var screenName = screenNames.Count == 1 ? screenNames.First().Name : null;
                        var strategy = CRM.Ex.HHImport.HandHistoryImportStrategy.Create(file, null);
                        // Any strategy that is not one of the four PokerStars types is rejected by
                        // throwing, which the catch below turns into an error entry for this file.
                        if (!(strategy is CRM.Ex.HHImport.PokerStarsHHTextFileImportStrategy || strategy is CRM.Ex.HHImport.PokerStarsHHArchiveMultiFileImportStrategy
                                || strategy is CRM.Ex.HHImport.PokerStarsHHArchiveSingleFileImportStrategy || strategy is CRM.Ex.HHImport.PokerStarsHHArchiveMultiFileNumImportStrategy)) {
                            throw new Exception("Selected file is not a valid PokerStars hh/ts file: " + Path.GetFileName(file));
                        }
                        List<long?> currencyIds;
                        var h = strategy.ParseHandHistory(out currencyIds, ref errs, ref logger, ref content, false, screenName);
                        hands.AddRange(h);

                        // Only the multi-file archive strategy yields tournament summaries, read
                        // through a second ParseHandHistory overload that appends to the same errs
                        // list.
                        if (strategy is CRM.Ex.HHImport.PokerStarsHHArchiveMultiFileImportStrategy) {
                            List<TournSummary> fileSummaries;
                            (strategy as CRM.Ex.HHImport.PokerStarsHHArchiveMultiFileImportStrategy).ParseHandHistory(out fileSummaries, ref errs);
                            tournsummaries.AddRange(fileSummaries);
                        }

                        // Errors from either parse call make the file appear in errors, while its
                        // hands and summaries stay in the results.
                        if (errs.Count > 0) { throw new Exception(String.Join(" ", errs.Select(e => e.Message))); }
                    }
                    catch (Exception e) {
                        errors.Add((file, e.Message));
                    }
                }
            }
            return (hands, tournsummaries, errors);
        }

        /// <summary>
        /// A hand whose HandId is already present is skipped, so the first copy wins. A hand is
        /// kept only if at least one screen name finds a tournament description for it; with no
        /// screen names Any is false and nothing is added.
        /// </summary>
        private void AddHandsToLocalHands(List<HandHistory> hands) {
            var sns = PlayerProfile.Instance.ScreenNames;
            var descriptions = PlayerProfile.Instance.GetCachedTournamentDescriptions();
            foreach (var hh in hands) {
                if (_localHands.ContainsKey(hh.HandId) == false) {
                    if (sns.Any(sn => Helpers.TournamentDescriptionDTOExtensions.FindDescription(hh, sn.PokerRoom, sn.PokerRoomReservation, descriptions) != null)) {
                        var h = HandDetailViewModel.Create(hh, true);
                        _localHands.Add(hh.HandId, h);
                    }
                }
            }
        }

        private void AddTournamentsToLocalTournaments(CRM.ImportDataSource hh, CRM.ImportDataSource audit) {
            // Each distinct table name becomes one tournament. For example, 30 hands spread over
            // two table names yield two tournaments.
            var parsedTournaments = _localHands.Select(x => x.Value).GroupBy(x => x.TableName).ToList();
            foreach (var hand in parsedTournaments) {
                var tournament = TournamentDetailViewModel.Create(hand.ToList(), hh, audit, true);
                _localTournaments.Add(tournament);
            }
        }

        /// <summary>
        /// Calculates every local hand in parallel and counts finished hands in _current against
        /// _total for progress.
        /// </summary>
        private void CalculateHandsCore(PokerTrackerEnum chipEvAlgorithm, CancellationToken token) {
            var hands = _localHands.Select(x => x.Value).ToList();
            _current = 0;
            _total = hands.Count;

            // Parallelism is the processor count minus one, leaving a core free, but never below
            // one. For example, 8 cores give 7 workers and 1 core gives 1.
            var options = new ParallelOptions() { CancellationToken = token, MaxDegreeOfParallelism = Environment.ProcessorCount };
            if (options.MaxDegreeOfParallelism >= 2) { options.MaxDegreeOfParallelism = options.MaxDegreeOfParallelism - 1; }
            Parallel.ForEach(hands, options, hand => {
                // Cancellation stops the loop with an OperationCanceledException, leaving the
                // remaining hands uncalculated.
                token.ThrowIfCancellationRequested();
                hand.CalculateCore(chipEvAlgorithm);
                // Interlocked is needed because several worker threads increment the shared
                // counter at once.
                Interlocked.Increment(ref _current);
            });
        }

        private void CalculateTournamentsCore(CancellationToken token, CRM.ImportDataSource? hh, CRM.ImportDataSource? audit) {
            _current = 0;
            // _total counts only tournaments whose ChipEvWon has no value, while the loop below
            // visits and counts every tournament.
            _total = _localTournaments.Count(x => x.Summary.ChipEvWon.HasValue == false);
            var options = new ParallelOptions() { CancellationToken = token, MaxDegreeOfParallelism = Environment.ProcessorCount };
            if (options.MaxDegreeOfParallelism >= 2) { options.MaxDegreeOfParallelism = options.MaxDegreeOfParallelism - 1; }
            Parallel.ForEach(_localTournaments, options, tourn => {
                token.ThrowIfCancellationRequested();
                tourn.Calculate(hh, audit);
                // A complete tournament with a HyperEvWon value is marked reliable; otherwise
                // IsReliable keeps whatever value Calculate left.
                if (tourn.IsComplete) { if (tourn.Summary.HyperEvWon != null) { tourn.IsReliable = true; } }
                // This check runs second and overrides the one above. For example, ChipNetWon 500
                // with MoneyNetWon -2 marks the tournament unreliable even if it is complete.
                if (tourn.Summary.ChipNetWon > 0 && tourn.MoneyNetWon < 0) { tourn.IsReliable = false; }
                Interlocked.Increment(ref _current);
            });
        }

        /// <summary>
        /// Runs the PokerTracker comparison on each hand in parallel, with the same progress
        /// counters and worker limit as the calculation passes.
        /// </summary>
        private void CompareWithPT4Core(CancellationToken token) {
            var hands = _localHands.Select(x => x.Value).ToList();
            _current = 0;
            _total = hands.Count;
            var options = new ParallelOptions() { CancellationToken = token, MaxDegreeOfParallelism = Environment.ProcessorCount };
            if (options.MaxDegreeOfParallelism >= 2) { options.MaxDegreeOfParallelism = options.MaxDegreeOfParallelism - 1; }
            Parallel.ForEach(hands, options, hand => {
                token.ThrowIfCancellationRequested();
                hand.CompareWithOtherAlgorithm(PokerTrackerEnum.PokerTracker);
                Interlocked.Increment(ref _current);
            });
        }

        /// <summary>
        /// Missing values count as 0, and money totals are converted to the displayed currency.
        /// With EUR shown and a rate of 1.1, a USD result of 11 becomes 10. With USD shown, a EUR
        /// result of 10 becomes 11. Chip totals are not converted.
        /// </summary>
        private void CalculateSummary() {
            TotalChipEvSchool = Tournaments.Sum(x => x.Summary.ReliableCalcSummary.EvChips ?? 0);
            TotalMoneyNetWon = Tournaments.Sum(x => {
                var netWon = x.Summary.ReliableCalcSummary.NetWon ?? 0;
                var currencyRate = 1d;
                if (UseEuroCurrency && x.Buyin.Currency == Currency.USD) { currencyRate = (1 / _pool.Settings.ExchangeRateEURUSD); }
                if (!UseEuroCurrency && x.Buyin.Currency == Currency.EURO) { currencyRate = (_pool.Settings.ExchangeRateEURUSD); }
                return netWon * (decimal)currencyRate;
            });
            TotalHyperEvSchool = Tournaments.Sum(x => {
                var hyperEv = x.Summary.ReliableCalcSummary.HyperEV ?? 0;
                var currencyRate = 1d;
                if (UseEuroCurrency && x.Buyin.Currency == Currency.USD) { currencyRate = (1 / _pool.Settings.ExchangeRateEURUSD); }
                if (!UseEuroCurrency && x.Buyin.Currency == Currency.EURO) { currencyRate = (_pool.Settings.ExchangeRateEURUSD); }
                return hyperEv * (decimal)currencyRate;
            });
            TotalHyperEvWithTopJack = Tournaments.Sum(x => {
                var hyperEv = x.Summary.HyperEvWonWithTopJack ?? 0;
                var currencyRate = 1d;
                if (UseEuroCurrency && x.Buyin.Currency == Currency.USD) { currencyRate = (1 / _pool.Settings.ExchangeRateEURUSD); }
                if (!UseEuroCurrency && x.Buyin.Currency == Currency.EURO) { currencyRate = (_pool.Settings.ExchangeRateEURUSD); }
                return hyperEv * (decimal)currencyRate;
            });

            // Average chips per tournament, guarded against division by zero. For example, 1200
            // chips over 4 tournaments gives 300.
            TotalChipEvGame = Tournaments.Count > 0 ? TotalChipEvSchool / Tournaments.Count : 0;

            // Rakeback is computed only when at least one PartyPoker tournament is present.
            TotalRakeBack = Tournaments.Any(x => x.PokerRoom == SiteName.PartyPoker) ? TempPartyPokerAuditHistorySender.CalculateRakeBack() : 0m;

            TotalCustomNetWon = Tournaments.Sum(x => {
                var netWon = x.Summary.ReliableCalcSummary.PoolNW ?? 0;
                var currencyRate = 1d;
                if (UseEuroCurrency && x.Buyin.Currency == Currency.USD) { currencyRate = (1 / _pool.Settings.ExchangeRateEURUSD); }
                if (!UseEuroCurrency && x.Buyin.Currency == Currency.EURO) { currencyRate = (_pool.Settings.ExchangeRateEURUSD); }
                return netWon * (decimal)currencyRate;
            });
            TotalCustomEV = Tournaments.Sum(x => {
                var flpEV = x.Summary.ReliableCalcSummary.PoolEV ?? 0;
                var currencyRate = 1d;
                if (UseEuroCurrency && x.Buyin.Currency == Currency.USD) { currencyRate = (1 / _pool.Settings.ExchangeRateEURUSD); }
                if (!UseEuroCurrency && x.Buyin.Currency == Currency.EURO) { currencyRate = (_pool.Settings.ExchangeRateEURUSD); }
                return flpEV * (decimal)currencyRate;
            });

            // Must run after the totals above and before TotalPostRakeback, because it adjusts
            // TotalCustomEV and TotalRakeBack. The rake share it adds to TotalCustomEV is
            // subtracted from TotalRakeBack, so TotalPostRakeback is unchanged by it.
            UpdateStatsWithRakeValue();

            TotalPostRakeback = TotalCustomEV + TotalRakeBack;

            // A null contract list leaves the visibility flags unchanged, while an empty list
            // hides all three stats.
            if (PlayerProfile.Instance.GetCachedPlayerPoolContracts() != null) {
                bool showStat = PlayerProfile.Instance.GetCachedPlayerPoolContracts().Count > 0;
                IsCustomEvVisible = showStat;
                IsCustomNetWonVisible = showStat;
                IsPostRakebackVisible = showStat;
            }
        }

        /// <summary>
        /// Applies the PartyPoker rake share to the money totals and takes it back out of rakeback.
        /// </summary>
        private void UpdateStatsWithRakeValue() {
            //--- Because of party rake share, we're not exactly sure what the rake the player paid. So we'll just add the share to the stats
            var rakeShare = _includeRakeValue ? _partyPokerRakeShare : 0m;
            // For example, a rake of 2 with a share of 0.5 adds 1 for each qualifying tournament.
            var addition = Tournaments.Where(x => x.IsPartyPokerRakeShareTourn()).Sum(x => x.Buyin.Rake * rakeShare);
            TotalMoneyNetWon += addition; //--- we add the supposed rake
            TotalHyperEvSchool += addition; //--- we add the supposed rake
            TotalCustomNetWon += addition; //--- we add the supposed rake
            TotalCustomEV += addition; //--- we add the supposed rake
            TotalRakeBack -= addition; //--- we remove the supposed rake
        }

        /// <summary>
        /// Asks for a target file and writes the hands on a background task, keeping the view busy
        /// until the continuation clears it.
        /// </summary>
        private void ExportHandsCore(bool hideScreenNames, List<HandHistory> hands) {
            SaveFileDialogService.DefaultExt = "txt";
            SaveFileDialogService.Title = "Export Hand History";
            SaveFileDialogService.DefaultFileName = "HS_Hands_History";
            SaveFileDialogService.Filter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
            SaveFileDialogService.FilterIndex = 1;

            bool? dialogResult = SaveFileDialogService.ShowDialog();
            if (dialogResult == true) {
                IsBusy = true;
                BusyTitle = "Exporting Hands History...";
                _tokenSource = new CancellationTokenSource();
                _token = _tokenSource.Token;

                Task.Run(() => {
                    using (StreamWriter outputFile = new StreamWriter(SaveFileDialogService.OpenFile())) {
                        // The lookup spans all hands, so a player keeps one alias across the whole
                        // file. Villains are numbered in order of first appearance: if A and B
                        // appear first they become 1 and 2, and a later C becomes 3.
                        Dictionary<string, string> lookup = new Dictionary<string, string>();
                        int villainCounter = 0;
                        foreach (var hand in hands) {
                            string fhh = hand.FullHandHistoryText;
                            if (hideScreenNames) {
                                foreach (var handPlayer in hand.Players) {
                                    if (!lookup.Keys.Contains(handPlayer.PlayerName)) {
                                        if (handPlayer.PlayerName == hand.Hero.PlayerName) {
                                            lookup.Add(handPlayer.PlayerName, "HS_HERO");
                                        }
                                        else {
                                            lookup.Add(handPlayer.PlayerName, String.Format("HS_VILLAIN_{0}", ++villainCounter));
                                        }
                                    }
                                    // Replace substitutes every occurrence of the name anywhere in
                                    // the hand text, not only in player fields.
                                    fhh = fhh.Replace(handPlayer.PlayerName, lookup[handPlayer.PlayerName]);
                                }
                            }
                            // WriteLine plus the two newlines leaves blank lines between hands.
                            outputFile.WriteLine(fhh + "\n\n");
                            // Cancellation is checked after each hand; returning leaves the using
                            // block, closing the file with the hands written so far.
                            if (_token.IsCancellationRequested) { return; }
                        }
                    }
                }, _token).ContinueWith(task => {
                    // Runs on the synchronization context captured when the export started, so the
                    // busy flag and message box are touched on the UI thread. A cancelled task is
                    // not faulted, so it shows no error.
                    IsBusy = false;
                    if (task.IsFaulted) {
                        // The task's AggregateException wraps the real error, so its inner
                        // exception is logged and shown.
                        _logger.Error(task.Exception.InnerException, Tag(nameof(ExportHandsCore)) + " Failed to export.");
                        MessageBoxService.ShowMessage(task.Exception.InnerException.Message, "Error", MessageButton.OK);
                    }
                    _tokenSource.Dispose();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Exports the grid synchronously to the chosen .xlsx path, showing any failure in a
        /// message box instead of rethrowing it.
        /// </summary>
        private void ExportToExcelCore(TableView table) {
            SaveFileDialogService.DefaultExt = "xlsx";
            SaveFileDialogService.DefaultFileName = "HS_Hands_History";
            SaveFileDialogService.Filter = "Excel Workbook (.xlsx)|*.xlsx";
            SaveFileDialogService.FilterIndex = 1;
            bool? dialogResult = SaveFileDialogService.ShowDialog();
            if (dialogResult == true) {
                try {
                    string filePath = SaveFileDialogService.GetFullFileName();
                    table.ExportToXlsx(filePath);
                } catch (Exception e) {
                    MessageBoxService.ShowMessage(e.Message, "Message", MessageButton.OK);
                }
            }
        }

        private void SetWarningMessage() {
            WarningMessage = String.Empty;
        }
    }

}
