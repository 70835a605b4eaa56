/*
 * Drives a date range picker built from a list of named preset periods, free begin and end dates,
 * a text summary and a popup flag. These are DevExpress POCO properties whose On…Changed handlers
 * run on each change. Picking a preset copies its range into the dates. Editing the dates rescans
 * the presets and selects the first one whose calendar dates match, or else clears the selection
 * and builds a custom text. Two flags guard re-entry: _skipUpdateDescription mutes the date
 * handlers during bulk assignment, and _fromCode marks programmatic changes so that only a user's
 * pick opens the popup. Listeners receive DatesRangeChangedEvent when the popup closes or when
 * SelectNewDates runs.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.DLL.Tools.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class DatesRangeEditorViewModel
    {
        /// <summary>
        /// Serves both as the name of the preset that IncludePoolVerification adds and as the
        /// literal text BuildPeriodTextDescription shows while that preset is selected.
        /// </summary>
        public static readonly string PoolVerification = "Pool verification";

        /// <summary>
        /// While true, OnBeginDateChanged and OnEndDateChanged return at once, so BeginDate and
        /// EndDate can be assigned together without clamping or rematching against a half-updated
        /// pair.
        /// </summary>
        protected bool _skipUpdateDescription;
        /// <summary>
        /// Holds the popup state captured just before UpdatePeriodTextDescription selects a
        /// matching preset, so a programmatic selection leaves ShowPopup as it was.
        /// </summary>
        protected bool _keepOpen;
        /// <summary>
        /// Marks a change as made by code rather than by the user; OnSelectedCustomPeriodChanged
        /// opens the popup only when this is false.
        /// </summary>
        protected bool _fromCode;
        protected bool _includePoolVerification;
        protected DateFormatProvider _dateFormatProvider;
        /// <summary>
        /// Static, so all instances log through the same logger.
        /// </summary>
        protected static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

        /// <summary>
        /// Builds a log prefix from the method name and the managed thread id.
        /// </summary>
        private string Tag(string funcName)
        {
            return $"[DatesRangeEditorViewModel.{funcName}] [Thread id: {System.Threading.Thread.CurrentThread.ManagedThreadId}]";
        }

        /// <summary>
        /// ViewModelSource builds the DevExpress POCO subclass, which is what makes the virtual
        /// properties raise change notifications and call their On…Changed methods.
        /// </summary>
        public static DatesRangeEditorViewModel Create(bool includeCurrentSession = false, bool createForPartyPoker = false, bool includePoolVerification = false)
        {
            return ViewModelSource.Create(() => new DatesRangeEditorViewModel(includeCurrentSession, createForPartyPoker, includePoolVerification));
        }

        /// <summary>
        /// Starts with an empty handler, so it can be invoked without a null check.
        /// </summary>
        public event EventHandler<DatesRangeChangedArgs> DatesRangeChangedEvent = delegate { };

        /// <summary>
        /// sessionTab takes precedence over createForPartyPoker, and the default list is used when
        /// neither is set.
        /// </summary>
        protected DatesRangeEditorViewModel(bool sessionTab, bool createForPartyPoker, bool includePoolVerification = false)
        {
            _includePoolVerification = includePoolVerification;
            CustomPeriods = new TrueObservableCollection<CustomDatesRangeViewModel>();
            // Subscribed before any preset is added, so every Add passes through
            // OnCustomPeriodsChanged, which acts only on Reset.
            CustomPeriods.CollectionChanged += OnCustomPeriodsChanged;

            if (sessionTab)
            {
                SetSessionCustomPeriods();
            } else
            if (createForPartyPoker)
            {
                SetCustomPeriodsForPartyPoker();
            } else
            {
                SetCustomPeriods();
            }

            _dateFormatProvider = new DateFormatProvider();

            IsSessionTab = sessionTab;
            IsToggleButtonVisible = true;
        }

        /// <summary>
        /// Return null here; the DevExpress POCO subclass can supply the services.
        /// MessageBoxService is called with ?. because it may stay null.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService => null;
        protected virtual IDispatcherService DispatcherService => null;

        public virtual string PeriodTextDescription { get; set; }

        public TrueObservableCollection<CustomDatesRangeViewModel> CustomPeriods { get; protected set; }
        public virtual CustomDatesRangeViewModel SelectedCustomPeriod { get; set; }
        public virtual DateTime BeginDate { get; set; }
        public virtual DateTime EndDate { get; set; }
        public virtual bool ShowPopup { get; set; }
        public virtual bool IsSessionTab { get; set; }
        public virtual bool IsToggleButtonVisible { get; protected set; }

        /// <summary>
        /// Sets the initial range. On the session tab it restores the stored session-tab range
        /// unless a value is missing or the stored begin equals the current session's begin, in
        /// which case it selects "Current session". Elsewhere it selects the pool verification or
        /// current pool preset. First throws if no preset with that name is in the list.
        /// </summary>
        [Command(false)]
        public void InitData()
        {
            _fromCode = true;

            if (IsSessionTab)
            {
                if (!AppSettings.Instance.SessionTabBeginDate.HasValue ||
                    !AppSettings.Instance.SessionTabEndDate.HasValue ||
                    !AppSettings.Instance.CurrentSessionBeginDate.HasValue ||
                    AppSettings.Instance.SessionTabBeginDate.Value == AppSettings.Instance.CurrentSessionBeginDate.Value)
                {
                    CustomPeriods.First(x => x.Name == "Current session").SelectCustomPeriod();
                }
                else
                {
                    // The dates are assigned as a pair and then matched once, so the date handlers
                    // cannot clamp against a stale opposite end.
                    _skipUpdateDescription = true;
                    BeginDate = AppSettings.Instance.SessionTabBeginDate.Value;
                    EndDate = AppSettings.Instance.SessionTabEndDate.Value;
                    UpdatePeriodTextDescription();
                    _skipUpdateDescription = false;
                }
            }
            else
            {
                if (_includePoolVerification)
                {
                    CustomPeriods.First(x => x.Name == PoolVerification).SelectCustomPeriod();
                }
                else
                {
                    CustomPeriods.First(x => x.Name == "Current pool").SelectCustomPeriod();
                }
            }

            _fromCode = false;
        }

        /// <summary>
        /// Applies an externally supplied range with the same muted assignment, then lets
        /// UpdatePeriodTextDescription pick a matching preset or build a custom text.
        /// </summary>
        [Command(false)]
        public void InitData(DatesRange datesRange)
        {
            _fromCode = true;

            _skipUpdateDescription = true;
            BeginDate = datesRange.BeginDate;
            EndDate = datesRange.EndDate;
            UpdatePeriodTextDescription();
            _skipUpdateDescription = false;

            _fromCode = false;
        }

        public void RaiseDatesRangeChangedEvent()
        {
            DatesRangeChangedEvent(this, new DatesRangeChangedArgs(BeginDate, EndDate));
        }

        [Command(false)]
        public void HideToggleButton()
        {
            IsToggleButtonVisible = false;
        }

        /// <summary>
        /// If the new begin falls after the end, it is pulled back to the end's date at midnight.
        /// That reassignment re-enters this handler once, now passes the check, and updates the
        /// description.
        /// </summary>
        protected virtual void OnBeginDateChanged()
        {
            if (_skipUpdateDescription)
            {
                return;
            }

            if (BeginDate > EndDate)
            {
                BeginDate = EndDate.Date;
            }

            UpdatePeriodTextDescription();
        }

        /// <summary>
        /// If the new end falls before the begin, it is moved onto the begin date through
        /// IncludeThisDate and rechecked on the re-entered call.
        /// </summary>
        protected virtual void OnEndDateChanged()
        {
            if (_skipUpdateDescription)
            {
                return;
            }

            if (EndDate < BeginDate)
            {
                EndDate = BeginDate.IncludeThisDate();
            }

            UpdatePeriodTextDescription();
        }

        /// <summary>
        /// A null selection, such as after UpdatePeriodTextDescription or OnCustomPeriodsChanged
        /// clears one, changes nothing.
        /// </summary>
        protected virtual void OnSelectedCustomPeriodChanged()
        {
            if (SelectedCustomPeriod == null)
            {
                return;
            }

            DatesRange datesRange;

            try
            {
                datesRange = SelectedCustomPeriod.GetDatesRange();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, Tag(nameof(OnSelectedCustomPeriodChanged)) + " Failed to get dates range.");

                // A timeout or a missing endpoint each gets its own application message. Any other
                // failure shows the generic text and also sends an action log.
                string messageString = "Period unavailable.";

                if (ex is TimeoutException)
                {
                    messageString = AppGlobal.Errors.TimeoutExceptionMessage;
                }
                else
                if (ex is EndpointNotFoundException)
                {
                    messageString = AppGlobal.Errors.EndpointNotFoundExceptionMessage;
                }
                else
                {
                    SendServiceCustomLogCore();
                }

                // Falls back to "Today", whose range comes only from the local clock, before
                // showing the error.
                CustomPeriods.First(x => x.Name == "Today").SelectCustomPeriod();
                MessageBoxService?.ShowMessage(messageString, "Ouch, error!", MessageButton.OK);
                return;
            }

            // The description is built directly rather than through UpdatePeriodTextDescription,
            // which would rescan the presets and could select a different one.
            _skipUpdateDescription = true;
            BeginDate = datesRange.BeginDate;
            EndDate = datesRange.EndDate;
            PeriodTextDescription = BuildPeriodTextDescription(BeginDate, EndDate);
            _skipUpdateDescription = false;

            // A user's pick opens the popup. A programmatic pick keeps whatever _keepOpen holds,
            // which is false except while UpdatePeriodTextDescription selects a preset.
            if (_fromCode)
            {
                ShowPopup = _keepOpen;
            }
            else
            {
                ShowPopup = true;
            }
        }

        /// <summary>
        /// Closing the popup, whether from the UI or through Close, is what publishes the chosen
        /// range to listeners.
        /// </summary>
        public virtual void OnShowPopupChanged()
        {
            if (ShowPopup == false)
            {
                DatesRangeChangedEvent(this, new DatesRangeChangedArgs(BeginDate, EndDate));
            }
        }

        public void Close()
        {
            ShowPopup = false;
        }

        /// <summary>
        /// Presets are scanned in list order, and any whose range cannot be computed is logged and
        /// skipped. The first preset whose begin and end match by calendar date wins. For example,
        /// when "Current pool" has the same dates as "This month", the default list selects "This
        /// month" because it is added first.
        /// </summary>
        protected void UpdatePeriodTextDescription()
        {
            _fromCode = true;
            DatesRange datesRange = null;

            foreach (var item in CustomPeriods)
            {
                try
                {
                    datesRange = item.GetDatesRange();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, Tag(nameof(UpdatePeriodTextDescription)) + " Failed to get dates range.");
                    continue;
                }

                if (BeginDate.Date == datesRange.BeginDate.Date && EndDate.Date == datesRange.EndDate.Date)
                {
                    // The popup state is saved before selecting the preset, so the selection
                    // handler leaves the popup as it is.
                    _keepOpen = ShowPopup;
                    item.SelectCustomPeriod();
                    _skipUpdateDescription = true;
                    // Snaps BeginDate to the preset's exact begin, including its time of day,
                    // because the match compared dates only. The return leaves
                    // PeriodTextDescription untouched.
                    BeginDate = datesRange.BeginDate;
                    _skipUpdateDescription = false;
                    _keepOpen = false;
                    _fromCode = false;
                    return;
                }
            }

            // Without a match, the previous preset is unselected so the list no longer claims the
            // custom range, and a custom text is built.
            string _selectedItemName = SelectedCustomPeriod?.Name;

            if (!string.IsNullOrEmpty(_selectedItemName))
            {
                CustomPeriods.FirstOrDefault(x => x.Name == _selectedItemName).UnSelectCustomPeriod();
            }

            PeriodTextDescription = BuildPeriodTextDescription(BeginDate, EndDate);

            _fromCode = false;
        }

        /// <summary>
        /// Returns the pool verification name while that preset is selected. If the begin equals
        /// the current session's begin exactly, including time, it returns the formatted date, the
        /// time and "ET — Now". Otherwise it formats both ends, adds years only when they differ
        /// (for example, December to January across a year change), and returns one date when both
        /// texts are equal.
        /// </summary>
        protected string BuildPeriodTextDescription(DateTime beginDate, DateTime endDate)
        {
            if (SelectedCustomPeriod != null && SelectedCustomPeriod.Name == PoolVerification)
            {
                return PoolVerification;
            }

            if (AppSettings.Instance.CurrentSessionBeginDate.HasValue &&
                beginDate == AppSettings.Instance.CurrentSessionBeginDate.Value)
            {
                return $"{string.Format(_dateFormatProvider, "{0}", beginDate)} {beginDate:HH:mm} ET — Now";
            }

            string retVal1 = $"{string.Format(_dateFormatProvider, "{0}", beginDate)}";
            string retVal2 = $"{string.Format(_dateFormatProvider, "{0}", endDate)}";

            if (beginDate.Year != endDate.Year)
            {
                retVal1 += $" {beginDate.Year}";
                retVal2 += $" {endDate.Year}";
            }

            if (retVal1 != retVal2)
            {
                return retVal1 + "—" + retVal2;
            }

            return retVal1;
        }

        /// <summary>
        /// On Reset, the previous preset is unselected and SelectedCustomPeriod is set to the first
        /// item that reports IsSelected, or to null if none does.
        /// </summary>
        protected void OnCustomPeriodsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                string _selectedItemName = SelectedCustomPeriod?.Name;

                if (!string.IsNullOrEmpty(_selectedItemName))
                {
                    CustomPeriods.FirstOrDefault(x => x.Name == _selectedItemName).UnSelectCustomPeriod();
                }

                SelectedCustomPeriod = CustomPeriods.FirstOrDefault(x => x.IsSelected);
            }
        }

        /// <summary>
        /// Does nothing outside the session tab. It rebinds the "Current session" preset's range to
        /// start at beginDate, so later matches in UpdatePeriodTextDescription use that begin, and
        /// then selects the current session.
        /// </summary>
        public void UpdateAndSelectCurrentSession(DateTime beginDate)
        {
            if (!IsSessionTab)
            {
                return;
            }

            _fromCode = true;

            CustomPeriods.First(x => x.Name == "Current session").GetDatesRange = delegate
            {
                // Read on each call, so the rebound preset keeps ending on today even after
                // midnight passes.
                var endDate = DateTime.Today.Date.IncludeThisDate();
                return new DatesRange(beginDate, endDate);
            };

            SelectCurrentSession();

            _fromCode = false;
        }

        /// <summary>
        /// Requires AppSettings.Instance.CurrentSessionBeginDate to have a value, because
        /// Nullable.Value throws otherwise. The description is rebuilt after SelectNewDates so that
        /// it shows the session's "— Now" form.
        /// </summary>
        public void SelectCurrentSession()
        {
            _fromCode = true;

            var endDate = DateTime.Today.Date.IncludeThisDate();
            SelectNewDates(AppSettings.Instance.CurrentSessionBeginDate.Value, endDate);
            PeriodTextDescription = BuildPeriodTextDescription(BeginDate, EndDate);

            _fromCode = false;
        }

        /// <summary>
        /// Assigns both dates with the handlers muted, matches them against the presets, and then
        /// raises the change event at once instead of waiting for the popup to close.
        /// </summary>
        public void SelectNewDates(DateTime beginDate, DateTime endDate)
        {
            _fromCode = true;

            _skipUpdateDescription = true;
            BeginDate = beginDate;
            EndDate = endDate;
            UpdatePeriodTextDescription();
            _skipUpdateDescription = false;

            _fromCode = false;
            RaiseDatesRangeChangedEvent();
        }

        /// <summary>
        /// The order of these calls sets the list order, which also decides which preset
        /// UpdatePeriodTextDescription picks when two presets have the same dates.
        /// </summary>
        private void SetCustomPeriods()
        {
            IncludeToday();
            IncludeThisWeek();
            IncludeThisMonth();
            IncludeCurrentPool();
            IncludeThisYear();
            IncludeYesterday();
            IncludeLastWeek();
            IncludeLastMonth();
            IncludePreviousPool();
            IncludeLastYear();
        }

        /// <summary>
        /// Puts "Current session" first and uses "Today" in place of "Yesterday".
        /// </summary>
        private void SetSessionCustomPeriods()
        {
            IncludeCurrentSession();
            IncludeThisWeek();
            IncludeThisMonth();
            IncludeCurrentPool();
            IncludeThisYear();
            IncludeToday();
            IncludeLastWeek();
            IncludeLastMonth();
            IncludePreviousPool();
            IncludeLastYear();
        }

        /// <summary>
        /// "Pool verification" is listed first when enabled, and "Last 180 days" replaces the
        /// yearly presets.
        /// </summary>
        private void SetCustomPeriodsForPartyPoker()
        {
            if (_includePoolVerification)
            {
                IncludePoolVerification();
            }

            IncludeToday();
            IncludeThisWeek();
            IncludeThisMonth();
            IncludeCurrentPool();
            IncludeLast179Days();
            IncludeYesterday();
            IncludeLastWeek();
            IncludeLastMonth();
            IncludePreviousPool();
        }

        protected void IncludeCurrentSession()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Current session", delegate
            {
                var endDate = DateTime.Today.Date.IncludeThisDate();
                return new DatesRange(AppSettings.Instance.CurrentSessionBeginDate.Value, endDate);
            }));
        }

        protected void IncludeToday()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Today", delegate
            {
                var endDate = DateTime.Today.Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.Date, endDate);
            }));
        }

        protected void IncludeThisWeek()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("This week", delegate
            {
                var lastDayOfThisWeek = DateTime.Today.LastDayOfThisWeek().Date;
                // The end is set to the last millisecond of the week's final day.
                var endDate = new DateTime(lastDayOfThisWeek.Year, lastDayOfThisWeek.Month, lastDayOfThisWeek.Day, 23, 59, 59, 999);
                return new DatesRange(DateTime.Today.FirstDayOfThisWeek().Date, endDate);
            }));
        }

        protected void IncludeThisMonth()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("This month", delegate
            {
                var endDate = DateTime.Today.LastDayOfThisMonth().Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.FirstDayOfThisMonth().Date, endDate);
            }));
        }

        protected void IncludeCurrentPool()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Current pool", delegate
            {
                return PlayerProfile.Instance.GetCurrentPoolDates();
            }));
        }

        protected void IncludeThisYear()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("This year", delegate
            {
                var endDate = DateTime.Today.LastDayOfThisYear().Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.FirstDayOfThisYear().Date, endDate);
            }));
        }

        protected void IncludeYesterday()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Yesterday", delegate
            {
                var endDate = DateTime.Today.AddDays(-1).Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.AddDays(-1).Date, endDate);
            }));
        }

        protected void IncludeLastWeek()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Last week", delegate
            {
                var endDate = DateTime.Today.LastDayOfLastWeek().Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.FirstDayOfLastWeek().Date, endDate);
            }));
        }

        protected void IncludeLastMonth()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Last month", delegate
            {
                var endDate = DateTime.Today.LastDayOfLastMonth().Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.FirstDayOfLastMonth().Date, endDate);
            }));
        }

        protected void IncludePreviousPool()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Previous pool", delegate
            {
                return PlayerProfile.Instance.GetPreviousPoolDates();
            }));
        }

        /// <summary>
        /// Uses the same dates as "Previous pool". Because it is added earlier in the list, it wins
        /// the match in UpdatePeriodTextDescription.
        /// </summary>
        protected void IncludePoolVerification()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create(PoolVerification, delegate
            {
                return PlayerProfile.Instance.GetPreviousPoolDates();
            }));
        }

        protected void IncludeLastYear()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Last year", delegate
            {
                var endDate = DateTime.Today.LastDayOfLastYear().Date.IncludeThisDate();
                return new DatesRange(DateTime.Today.FirstDayOfLastYear().Date, endDate);
            }));
        }

        protected void IncludeLast179Days()
        {
            CustomPeriods.Add(CustomDatesRangeViewModel.Create("Last 180 days", delegate
            {
                // Counting today, today minus 179 days gives 180 calendar days. The end is today's
                // date at midnight.
                var begin = DateTime.Today.AddDays(-179).Date;
                return new DatesRange(new DateTime(begin.Year, begin.Month, begin.Day), DateTime.Today.Date);
            }));
        }

        /// <summary>
        /// Called only from the generic error path of OnSelectedCustomPeriodChanged. A
        /// NullReferenceException is ignored and any other exception is logged, so nothing escapes
        /// to the fallback logic.
        /// </summary>
        protected void SendServiceCustomLogCore()
        {
            try
            {
                PlayerProfile.Instance.SendActionLog(PlayerProfile.Instance.OnCustomUserEvent("Current pool period not found."));
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                _logger.Error(ex, Tag(nameof(SendServiceCustomLogCore)) + " Failed to send action log.");
            }
        }
    }
}
