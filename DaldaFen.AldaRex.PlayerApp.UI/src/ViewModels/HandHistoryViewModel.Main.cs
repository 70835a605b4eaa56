/*
 * Drives the verification screen from import through calculation to the filtered totals and
 * export. Calculate, CompareWithPT4 and ImportVerifiedHandHistory all follow one pattern: set
 * IsBusy, put a fresh CancellationTokenSource in the shared fields so Cancel can reach it, do the
 * heavy work inside Task.Run, then update bound properties after the await and dispose the source
 * in finally. An import ends by running Calculate, which loads the current pool period into _pool.
 * Filter and date changes redraw through UpdateDisplayData, and most of them wait until _pool is
 * set.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Xpf.Grid;

    using DLL.CalroVel;

    using HandHistories.Objects.GameDescription;

    using Business;
    using Business.Extensions;
    using Controls;
    using DLL.Tools.Helpers;

    using CRM = DaldaFen.AldaRex.CRM.Domain;
    using DTOs = DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

    /// <summary>
    /// Hand history verification: imports PokerStars and Winamax hand histories, calculates hands
    /// and tournaments, compares with PT4, filters and sums them, exports.
    /// </summary>
    public partial class HandHistoryViewModel {

        Dictionary<long, HandDetailViewModel> _localHands = new Dictionary<long, HandDetailViewModel>();
        /// <summary>
        /// The tournaments that ImportVerifiedHandHistory sends to the server after Calculate when
        /// sending to the server is on.
        /// </summary>
        List<TournamentDetailViewModel> _localTournaments = new List<TournamentDetailViewModel>();
        int _current;
        int _total;
        /// <summary>
        /// Shared by every long operation: each one assigns a new source here, and Cancel cancels
        /// whichever source was assigned last.
        /// </summary>
        CancellationTokenSource _tokenSource;
        CancellationToken _token;
        /// <summary>
        /// Stays null until the first Calculate loads it; OnDatesRangeChanged and OnFilterChanged
        /// use that null to skip redrawing while there is no data yet.
        /// </summary>
        DTOs.PoolPeriodDTO _pool;
        bool _includeRakeValue;
        /// <summary>
        /// Taken from the pool settings' DefaultRakeShare on each Calculate.
        /// </summary>
        decimal _partyPokerRakeShare;

        /// <summary>
        /// The thread id tells log entries written inside Task.Run apart from those written on the
        /// calling thread.
        /// </summary>
        string Tag(string funcName) => $"[{nameof(HandHistoryViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";

        public static HandHistoryViewModel Create() => ViewModelSource.Create(() => new HandHistoryViewModel());

        /// <summary>
        /// Subscribes to each child editor's change event so that filter, date and verification
        /// changes reach this view model; the initial range starts today.
        /// </summary>
        protected HandHistoryViewModel() {
            FilterControlViewModel = FilterControlViewModel.Create();
            FilterControlViewModel.FiltersChangedEvent += OnFiltersChanged;
            DatesRangeEditorViewModel = DatesRangeEditorViewModel.Create();
            DatesRangeEditorViewModel.DatesRangeChangedEvent += OnDatesRangeChanged;
            PokerStarsVerificationControlViewModel = PokerStarsVerificationControlViewModel.Create();
            PokerStarsVerificationControlViewModel.PSVerificationChangedEvent += OnPSVerificationChanged;
            WinamaxVerificationControlViewModel = WinamaxVerificationControlViewModel.Create();
            WinamaxVerificationControlViewModel.WXVerificationChangedEvent += OnWXVerificationChanged;
            TournExportViewModel = HandHistoryExportViewModel.Create(HandHistoryExportSource.TournamentGrid);
            HandExportViewModel = HandHistoryExportViewModel.Create(HandHistoryExportSource.HandGrid);
            Dates = new DatesRange(DateTime.Today, DateTime.Today.IncludeThisDate());
        }

        #region Services

        /// <summary>
        /// These return null here; the proxy that ViewModelSource.Create generates supplies the
        /// services registered in the view, so an instance built without Create has none.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService => null;
        protected virtual IDispatcherService DispatcherService => null;
        protected virtual ISaveFileDialogService SaveFileDialogService => null;

        #endregion

        #region Properties

        public FilterControlViewModel FilterControlViewModel { get; protected set; }
        public DatesRangeEditorViewModel DatesRangeEditorViewModel { get; protected set; }
        public PokerStarsVerificationControlViewModel PokerStarsVerificationControlViewModel { get; protected set; }
        public WinamaxVerificationControlViewModel WinamaxVerificationControlViewModel { get; protected set; }
        public HandHistoryExportViewModel TournExportViewModel { get; protected set; }
        public HandHistoryExportViewModel HandExportViewModel { get; protected set; }

        public virtual List<HandDetailViewModel> Hands { get; set; }
        public virtual List<TournamentDetailViewModel> Tournaments { get; set; }
        public virtual DatesRange Dates { get; set; }
        public virtual Dictionary<SiteName, Dictionary<CRM.TournamentFlagEnum, Dictionary<decimal, List<Buyin>>>> SelectedFilters { get; set; }

        /// <summary>
        /// Setting any of these five filters redraws through OnFilterChanged, which the POCO
        /// BindableProperty attribute wires up.
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = nameof(OnFilterChanged))]
        public virtual decimal ChipEvDifferenceFilter { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(OnFilterChanged))]
        public virtual HandStateFilterEnum HandStateFilter { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(OnFilterChanged))]
        public virtual TournamentStateFilterEnum TournamentStateFilter { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(OnFilterChanged))]
        public virtual long? HandNumberSearchFilter { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(OnFilterChanged))]
        public virtual long? TournamentNumberSearchFilter { get; set; }

        public virtual bool IsTournsCompareWithPT4 { get; set; }
        public virtual bool IsCompareWithPT4Checked { get; set; }
        public virtual bool IsFilterControlVisible { get; set; }
        public virtual bool IsBusy { get; set; }
        public virtual string BusyTitle { get; set; }
        public virtual string WarningMessage { get; set; }
        public virtual bool UseEuroCurrency { get; set; }

        public virtual decimal TotalChipEvSchool { get; set; }
        public virtual decimal TotalChipEvGame { get; set; }
        public virtual decimal TotalMoneyNetWon { get; set; }
        public virtual decimal TotalHyperEvSchool { get; set; }
        public virtual decimal TotalHyperEvWithTopJack { get; set; }
        public virtual decimal TotalRakeBack { get; set; }
        public virtual decimal TotalCustomNetWon { get; set; }
        public virtual decimal TotalCustomEV { get; set; }
        public virtual decimal TotalPostRakeback { get; set; }
        public virtual bool IsCustomEvVisible { get; set; }
        public virtual bool IsCustomNetWonVisible { get; set; }
        public virtual bool IsPostRakebackVisible { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Calculates the hands and then their tournaments, resets the filters to the new data
        /// and shows it.
        /// </summary>
        public async Task Calculate(CRM.ImportDataSource? hh, CRM.ImportDataSource? audit) {
            IsBusy = true;
            BusyTitle = "Calculating...";
            // A new source for each run, so Cancel targets this calculation.
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;
            try {
                // Hands are calculated first, with HoldemManager as the chip EV algorithm, and
                // their tournaments second. The token given to Task.Run only stops a task that has
                // not started yet; once the work runs, the cores have to check the token
                // themselves.
                await Task.Run(() => {
                    // _pool is assigned inside the task, so filter and date redraws stay blocked
                    // until a calculation gets this far.
                    _pool = PlayerProfile.Instance.GetPoolPeriod(0);
                    _partyPokerRakeShare = _pool.Settings.DefaultRakeShare;
                    CalculateHandsCore(PokerTrackerEnum.HoldemManager, _token);
                    CalculateTournamentsCore(_token, hh, audit);
                }, _token);
                // Runs after the await, back on the context that called Calculate, because these
                // steps change bound properties.
                SetDeafultFilters();
                UpdateDisplayData();
                ShowMessageOnDataLoad();
            } catch (OperationCanceledException) {
            } catch (Exception ex) {
                // A cancelled run ends silently in the empty catch above. Any other failure is
                // logged and shown, and the display-refresh steps after the await are skipped.
                _logger.Error(ex, Tag(nameof(Calculate)) + " Failed to calculate.");
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK);
            } finally {
                // Busy state is cleared whatever the outcome.
                IsBusy = false;
                _tokenSource.Dispose();
            }
        }

        public async Task CompareWithPT4() {
            IsBusy = true;
            BusyTitle = "Comparing with PT4...";
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;
            try {
                await Task.Run(() => {
                    // After the PT4 comparison the tournaments are recomputed with null import
                    // sources. IsTournsCompareWithPT4 is set only when both steps succeed.
                    CompareWithPT4Core(_token);
                    CalculateTournamentsCore(_token, null, null);
                }, _token);
                IsTournsCompareWithPT4 = true;
                UpdateDisplayData();
            } catch (OperationCanceledException) {
            } catch (Exception ex) {
                _logger.Error(ex, Tag(nameof(CompareWithPT4)) + " Failed to compare.");
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK);
            } finally {
                IsBusy = false;
                _tokenSource.Dispose();
            }
        }

        /// <summary>
        /// Exports the hands of the shown tournaments or the shown hands.
        /// </summary>
        public void ExportHandHistory(HandHistoryExportSource source) {
            // TournamentGrid exports every hand of every displayed tournament; any other source
            // exports the displayed hands. Both lists stay null until data has been shown.
            var hands = source == HandHistoryExportSource.TournamentGrid ? Tournaments.SelectMany(x => x.Hands) : Hands;
            // The setting is nullable, so screen names are hidden only when it is explicitly true.
            ExportHandsCore(AppSettings.Instance.IsHideScreennameChecked == true, hands.Select(x => x.HandHistory()).ToList());
        }

        public void ExportToExcel(TableView table) {
            ExportToExcelCore(table);
        }

        public void SendLogs() {
            SendLogsToServer();
        }

        public void Cancel() {
            // Before any operation there is no source, and nothing happens.
            _tokenSource?.Cancel();
        }

        #endregion

        /// <summary>
        /// The lambda reads the _token field when the import runs, which is after
        /// ImportVerifiedHandHistory has assigned a fresh one.
        /// </summary>
        async void OnPSVerificationChanged(object sender, PokerStarsVerificationEventArgs e) {
            await ImportVerifiedHandHistory(e.Path, e.Source, e.SendToServer, files => ImportPokerStarsHandHistoryCore(files, CRM.ImportDataSource.Client, CRM.ImportDataSource.None, _token));
        }

        async void OnWXVerificationChanged(object sender, WinamaxVerificationEventArgs e) {
            // Winamax files are opened with the password carried by the event.
            await ImportVerifiedHandHistory(e.Path, e.Source, e.SendToServer, files => ImportWinamaxHandHistoryCore(files, e.Password));
        }

        /// <summary>
        /// A link is first downloaded into the temporary folder under its own file name and
        /// imported as that file; its hands are then marked as coming from the site. With "Send HH
        /// to server" on, the calculated tournaments go to the server.
        /// </summary>
        async Task ImportVerifiedHandHistory(List<string> path, ImportHandHistorySource source, bool sendToServer, Func<List<string>, List<ValueTuple<string, string>>> import) {
            // Earlier data is reset before the busy state is shown.
            ResetAllData();
            IsBusy = true;
            BusyTitle = "Importing Hands History...";
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;
            List<ValueTuple<string, string>> errors;
            // A link is mapped to the temporary folder plus the file name of its URL path. For
            // example, a link ending in /hh/day.zip becomes day.zip in TEMPORARY_FOLDER_PATH. Only
            // path[0] is downloaded.
            var files = source == ImportHandHistorySource.File ? path : path.Select(x => Path.Combine(AppGlobal.TEMPORARY_FOLDER_PATH, Path.GetFileName(new Uri(x).LocalPath))).ToList();
            try {
                errors = await Task.Run(() => {
                    if (source == ImportHandHistorySource.Link) {
                        using (var webClient = new RyadelWebClient(300000))
                            webClient.DownloadFile(path[0], files[0]);
                    }
                    // The import reports files it could not read as (path, message) pairs instead
                    // of throwing; the pairs are shown after the busy state ends.
                    return import(files);
                }, _token);
                if (source == ImportHandHistorySource.Link) {
                    // Runs after the import has finished, so the newly imported hands exist when
                    // they are marked as coming from the site.
                    MarkImportedHandHistoryAsFromSite();
                }
            } catch (Exception ex) {
                _logger.Error(ex, Tag(nameof(ImportVerifiedHandHistory)) + " Failed to import.");
                MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK);
                // A failed import stops here, and the finally block still clears the busy state
                // and deletes the download.
                return;
            } finally {
                IsBusy = false;
                _tokenSource.Dispose();
                // The downloaded file is removed whether or not the import succeeded.
                if (source == ImportHandHistorySource.Link && File.Exists(files[0])) { File.Delete(files[0]); }
            }

            // Errors in single files are only reported; the hands that did load are still
            // calculated below.
            if (errors.Count > 0) {
                MessageBoxService.ShowMessage(String.Join("\n", errors.Select(x => Path.GetFileName(x.Item1) + ": " + x.Item2)), "Hand History Import");
            }
            // Calculate creates its own token source, because this one has already been disposed.
            await Calculate(CRM.ImportDataSource.Client, CRM.ImportDataSource.None);
            if (sendToServer) {
                try {
                    // A failed send is logged and shown, and the calculated data stays displayed.
                    await Task.Run(() => PlayerProfile.Instance.SendTournaments(_localTournaments));
                } catch (Exception ex) {
                    _logger.Error(ex, Tag(nameof(ImportVerifiedHandHistory)) + " Failed to send the tournaments.");
                    MessageBoxService.ShowMessage(ex.Message, "Error", MessageButton.OK);
                }
            }
        }

        void OnFiltersChanged(object sender, FiltersChangedArgs e) {
            // Redraws straight away, without the _pool check that the date and filter handlers
            // make.
            SelectedFilters = GetSelectedFilter(e.Filters);
            UseEuroCurrency = e.UseEuroCurrency;
            UpdateDisplayData();
        }

        void OnDatesRangeChanged(object sender, DatesRangeChangedArgs e) {
            Dates = e.DatesRange;
            // Before the first Calculate only the range is stored.
            if (_pool != null) {
                UpdateDisplayData();
            }
        }

        protected void OnFilterChanged() {
            if (_pool != null) {
                UpdateDisplayData();
            }
        }
    }
}
