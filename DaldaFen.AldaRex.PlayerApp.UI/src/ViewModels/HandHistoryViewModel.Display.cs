/*
 * Builds the tournament and hand lists the view shows from the loaded local collections, applying
 * the site, flag, stack and buy-in tree, the date range, the chip EV threshold, the state filter
 * and the number search. UpdateDisplayData is the entry point: it filters tournaments, then hands,
 * then refreshes the warning, summary and currency flag. SetDeafultFilters fills the filter tree,
 * its visibility, the date range and the state filters from the loaded tournaments. The export
 * buttons follow whether any filtered hands remain. Other helpers reset state, send archived logs
 * to the server and update a few settings.
 */
using HandHistories.Objects.Cards;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.DLL.Tools;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.WebAPI.Client;
using DaldaFen.AldaRex.WebAPI.Models;
using Newtonsoft.Json;
using HandHistories.Objects.GameDescription;
using System.ServiceModel;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;
using System.Text.RegularExpressions;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels {
    public partial class HandHistoryViewModel {
        #region Fields

        /// <summary>
        /// One logger shared by every instance of the view model.
        /// </summary>
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

        #endregion Fields

        #region Helper Methods

        private void SetAndFilterHands() {

            // Copies the dictionary values into a new list, so the RemoveAll calls below never
            // touch _localHands.
            var filteredHands = _localHands.Select(x => x.Value).ToList();

            // Only the first site entry of SelectedFilters is read; each hand must match its flag,
            // then stack size, then buy-in down that tree.
            if (SelectedFilters != null && SelectedFilters.Keys.Count > 0) {
                filteredHands = filteredHands
                    .Where(x => SelectedFilters.First().Value.Keys.Contains(x.TournamentFlag))
                    .Where(x => SelectedFilters.First().Value[x.TournamentFlag].Keys.Contains(x.StackSize))
                    .Where(x => SelectedFilters.First().Value[x.TournamentFlag][x.StackSize].Contains(x.Buyin))
                    .ToList();
            }

            // Both sides are cut to whole days, so the range includes the begin and end days in
            // full.
            filteredHands = filteredHands.Where(x => x.DateOfHandUtc.Date >= Dates.BeginDate.Date && x.DateOfHandUtc.Date <= Dates.EndDate.Date).ToList();

            // Hands with no chip EV difference are kept. With a threshold of 5, a difference of -3
            // (abs 3) is removed and -7 is kept; a threshold of 0 removes nothing.
            filteredHands.RemoveAll(x => x.ChipEvDifference.HasValue && Math.Abs(x.ChipEvDifference.Value) < ChipEvDifferenceFilter);

            // Covered keeps only hands that have a ChipEvOtherAlgorithm value, NotCovered keeps
            // only those without one, and any other value keeps both.
            if (HandStateFilter == HandStateFilterEnum.Covered) {
                filteredHands.RemoveAll(x => !x.ChipEvOtherAlgorithm.HasValue);
            } else if (HandStateFilter == HandStateFilterEnum.NotCovered) {
                filteredHands.RemoveAll(x => x.ChipEvOtherAlgorithm.HasValue);
            }

            // Substring match on the decimal text, so searching 123 also keeps hand 4512390.
            if (HandNumberSearchFilter != null) {
                filteredHands.RemoveAll(x => !x.HandId.ToString().Contains(HandNumberSearchFilter.Value.ToString()));
            }

            // Hands is set before the visibility update because that method reads Hands.
            Hands = filteredHands;

            UpdateExportHandHistoryVisibility();

        }

        private void SetAndFilterTournaments() {
            // A new list, so removals leave _localTournaments intact.
            var filteredTournaments = new List<TournamentDetailViewModel>(_localTournaments);

            // Same first-site tree match as for hands, but keyed on the starting stack size.
            if (SelectedFilters != null && SelectedFilters.Keys.Count > 0) {
                filteredTournaments = filteredTournaments
                    .Where(x => SelectedFilters.First().Value.Keys.Contains(x.TournamentFlag))
                    .Where(x => SelectedFilters.First().Value[x.TournamentFlag].Keys.Contains(x.StartingStackSize))
                    .Where(x => SelectedFilters.First().Value[x.TournamentFlag][x.StartingStackSize].Contains(x.Buyin))
                    .ToList();
            }

            // Tournaments are dated by their first hand, compared by whole days.
            filteredTournaments = filteredTournaments.Where(x => x.FirstHandDateTime.Date >= Dates.BeginDate.Date && x.FirstHandDateTime.Date <= Dates.EndDate.Date).ToList();

            filteredTournaments.RemoveAll(x => x.ChipEvDifference.HasValue && Math.Abs(x.ChipEvDifference.Value) < ChipEvDifferenceFilter);

            if (TournamentStateFilter == TournamentStateFilterEnum.Complete) {
                filteredTournaments.RemoveAll(x => !x.IsComplete);
            } else if (TournamentStateFilter == TournamentStateFilterEnum.NotNotComplete) {
                filteredTournaments.RemoveAll(x => x.IsComplete);
            }

            if (TournamentNumberSearchFilter != null) {
                filteredTournaments.RemoveAll(x => !x.Number.ToString().Contains(TournamentNumberSearchFilter.Value.ToString()));
            }

            Tournaments = filteredTournaments;
        }

        /// <summary>
        /// Reads both counts directly, so Hands and Tournaments must be non-null, as after
        /// UpdateDisplayData; after ResetAllData they are null.
        /// </summary>
        private void ShowMessageOnDataLoad() {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format("Hands count: {0}", Hands.Count));
            sb.AppendLine(string.Format("Tournaments count: {0}", Tournaments.Count));

            MessageBoxService.ShowMessage(sb.ToString(), "Hand History Import");
        }

        void ResetAllData() {
            IsTournsCompareWithPT4 = false;
            IsCompareWithPT4Checked = false;
            
            // Clearing Hands before the visibility call below collapses both export buttons.
            Hands = null;
            Tournaments = null;

            TotalChipEvGame = 0;
            TotalRakeBack = 0;
            TotalChipEvSchool = 0;
            TotalHyperEvSchool = 0;
            TotalMoneyNetWon = 0;
            TotalCustomEV = 0;
            TotalCustomNetWon = 0;
            TotalPostRakeback = 0;

            WarningMessage = string.Empty;

            UpdateExportHandHistoryVisibility();
        }

        void SetDeafultFilters() {
            // SelectedFilters is rebuilt only when UpdateFiltersList returns true; otherwise the
            // earlier selection stays.
            if (FilterControlViewModel.UpdateFiltersList(_localTournaments.Select(x => (TournamentBase)x).ToList())) {
                SelectedFilters = GetSelectedFilter(FilterControlViewModel.Filters);
            }

            var filterList = FilterControlViewModel.Filters;
            // Shown only when there is more than one choice at the site, flag or stack level. One
            // site with one flag and two stacks shows it; one of each hides it, whatever the
            // buy-ins.
            if (filterList != null &&
                (filterList.Count > 1 ||
                (filterList.Count == 1 && filterList.First().ChildFilters.Count > 1) ||
                (filterList.Count == 1 && filterList.First().ChildFilters.Count == 1 &&
                filterList.First().ChildFilters.First().ChildFilters.Count > 1))) {
                IsFilterControlVisible = true;
            } else {
                IsFilterControlVisible = false;
            }


            // With no tournaments, Dates and the editor keep their current range.
            if (_localTournaments.Count > 0) {
                var beginDate = _localTournaments.Min(x => x.FirstHandDateTime).Date;
                var endDate = _localTournaments.Max(x => x.FirstHandDateTime).Date;
                // Pushes the end to the last millisecond of its day, so hands on the final day
                // fall inside the range.
                endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59, 999);

                Dates = new DatesRange(beginDate, endDate);

                // Queued through the dispatcher, so the editor's selection changes after this
                // method returns.
                DispatcherService.BeginInvoke(() => {
                    DatesRangeEditorViewModel.SelectNewDates(beginDate, endDate);
                });
            }


            // Resets the state filters to All and the threshold to 0, a value at which the chip EV
            // filter removes nothing.
            TournamentStateFilter = TournamentStateFilterEnum.All;
            HandStateFilter = HandStateFilterEnum.All;
            ChipEvDifferenceFilter = 0.0M;
        }

        void SetPeriodFilters(DatesRange dateRange) {
            // Stores a new DatesRange built from the given bounds rather than the passed instance.
            Dates = new DatesRange(dateRange.BeginDate, dateRange.EndDate);

            DispatcherService.BeginInvoke(() => {
                DatesRangeEditorViewModel.SelectNewDates(dateRange.BeginDate, dateRange.EndDate);
            });
        }

        /// <summary>
        /// Turns the checked nodes of the four-level filter tree (site, flag, starting stack,
        /// buy-in) into nested lookups; each level's Source is cast to that level's key type.
        /// </summary>
        private Dictionary<SiteName, Dictionary<TournamentFlagEnum, Dictionary<decimal, List<Buyin>>>> GetSelectedFilter(List<Filter> filters) {
            var selectedFilters = new Dictionary<SiteName, Dictionary<TournamentFlagEnum, Dictionary<decimal, List<Buyin>>>>();

            // Get the filters that are checked
            var siteNameFilters = filters.Where(x => x.IsChecked);

            foreach (var sItem in siteNameFilters) {
                var siteName = (SiteName)sItem.Source;
                // Repeated keys and buy-ins are merged instead of added twice. A checked node with
                // no checked children still gets an empty entry, and the list filters then match
                // no item under it.
                if (!selectedFilters.Keys.Contains(siteName)) {
                    selectedFilters.Add(siteName, new Dictionary<TournamentFlagEnum, Dictionary<decimal, List<Buyin>>>());
                }
                foreach (var fItem in sItem.ChildFilters.Where(x => x.IsChecked)) {
                    var flag = (TournamentFlagEnum)fItem.Source;
                    if (!selectedFilters[siteName].Keys.Contains(flag)) {
                        selectedFilters[siteName].Add(flag, new Dictionary<decimal, List<Buyin>>());
                    }
                    foreach (var tItem in fItem.ChildFilters.Where(x => x.IsChecked)) {
                        var stack = (decimal)tItem.Source;
                        if (!selectedFilters[siteName][flag].Keys.Contains(stack)) {
                            selectedFilters[siteName][flag].Add(stack, new List<Buyin>());
                        }
                        foreach (var bItem in tItem.ChildFilters.Where(x => x.IsChecked)) {
                            var buyin = (Buyin)bItem.Source;
                            if (!selectedFilters[siteName][flag][stack].Contains(buyin)) {
                                selectedFilters[siteName][flag][stack].Add(buyin);
                            }
                        }
                    }
                }
            }

            // Looks at every second-level filter, checked or not, and casts each to
            // DisciplinesFilter; one with IncludeRake set is enough to make this true.
            _includeRakeValue = filters.SelectMany(x => x.ChildFilters).Any(x => ((DisciplinesFilter)x).IncludeRake);

            return selectedFilters;
        }

        /// <summary>
        /// Async void, so callers cannot await it; IsBusy marks the whole upload, and the finally
        /// block clears it.
        /// </summary>
        private async void SendLogsToServer() {
            string filePath = null;
            IsBusy = true;

            string errorMessage = "Error occured. Logs not sent.\n" +
                "Please, send them mannualy.\n" +
                "Go to \"Settings\" tab - click Send Logs.";

            // lets show unsuccessful message
            var delayCts = new CancellationTokenSource();
            Task.Run(async () => {
                // This runs apart from the awaited upload and is cancelled once the upload
                // finishes, so the error box shows only if the upload is still running after
                // three hours.
                await Task.Delay(TimeSpan.FromHours(3), delayCts.Token);
                MessageBoxService.ShowMessage(errorMessage, "Ouch, error!");
            });

            try {
                await Task.Run(async () => {
                // get logs files
                string path = PlayerProfile.Instance.GetPlayerAppDataFolder();
                // Archives the player's app data folder; filePath stays null if this throws, and
                // File.Exists(null) in the finally block then returns false.
                filePath = await Tools.ArchiveFiles(path);
                // parse it to base64
                byte[] data = File.ReadAllBytes(filePath);
                // The archive bytes are sent as one Base64 string together with the login.
                string encodedData = Convert.ToBase64String(data);
                // send data to server
                IWebClient webClient = new WebClient(false);
                
                var login = PlayerProfile.Instance.UserName;
                
                // A null login is logged and then thrown as a plain Exception, which reaches the
                // general catch and shows the error box.
                if (login != null) {
                    await webClient.SendLogFiles(encodedData, login);
                } else {
                    _logger.Error(Tag("SendLogsToServer") + " player profile login is empty.");
                    throw new Exception();
                }

                // Shown only after SendLogFiles completes without throwing.
                MessageBoxService.ShowMessage(string.Format(new StringBuilder()
                    .Append($"{login}\n")
                    .Append("Logs sent successfully.").ToString()), 
                    "Logs");
            });
            } catch (TimeoutException ex) {
                _logger.Error(ex, Tag("SendLogsToServer") + " Time out.");
                MessageBoxService.ShowMessage(errorMessage, "Ouch, error!");
            } catch (EndpointNotFoundException ex) {
                _logger.Error(ex, Tag("SendLogsToServer") + " Endpoint not found.");
                MessageBoxService.ShowMessage(errorMessage, "Ouch, error!");
            } catch (Exception ex) {
                _logger.Error(ex, Tag("SendLogsToServer") + " Unexpected error occured.");
                MessageBoxService.ShowMessage(errorMessage, "Ouch, error!");
            } finally {
                // delete local log files
                try {
                    if (File.Exists(filePath)) {
                        File.Delete(filePath);
                    }
                } catch (Exception ex) {
                    _logger.Error(ex, Tag("SendLogsToServer") + " Failed to delete file.");
                }
                // Cancelling here stops the three-hour error box once the upload has ended,
                // whether it succeeded or failed.
                delayCts.Cancel();
                IsBusy = false;
            }
        }
        #endregion Helper Methods

        #region Public Methods

        /// <summary>
        /// Filters tournaments first, then hands, then refreshes the warning, summary and currency
        /// flag in that order.
        /// </summary>
        protected void UpdateDisplayData() {
            SetAndFilterTournaments();

            SetAndFilterHands();

            SetWarningMessage();

            CalculateSummary();

            CheckUseEuroCurrency();
        }

        internal static bool IsValidIPv4(string ip) {
            var REGEX_IPV4 = new Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$");

            return REGEX_IPV4.IsMatch(ip);
        }

        #endregion Public Methods

        #region Extra features

        public void Recalculate() {
            // Does nothing when no hands are loaded.
            if (_localHands.Count > 0)
                Calculate(null, null);
        }

        /// <summary>
        /// All-EURO buy-ins set euro mode, all-USD clear it, and a mix leaves it unchanged. With an
        /// empty list both All checks are true, so it is set and then cleared, ending false.
        /// </summary>
        public void CheckUseEuroCurrency() {
            if (_localTournaments != null) {
                if (_localTournaments.All(x => x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO)) {
                    FilterControlViewModel.UseEuroCurrency = true;
                }
            }

            if (_localTournaments != null) {
                if (_localTournaments.All(x => x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.USD)) {
                    FilterControlViewModel.UseEuroCurrency = false;
                }
            }
        }

        /// <summary>
        /// Returns true if any loaded tournament comes from SiteName.GGPoker, and false when none
        /// are loaded.
        /// </summary>
        bool IsGGPokerok() {
            var x = _localTournaments;
            if (x == null)
                return false;
            else
                return x.ToList().Any(xx => xx.PokerRoom == SiteName.GGPoker);
        }
        
        /// <summary>
        /// Failures are logged and leave url null; IsWellFormedUriString then returns false, so the
        /// setting is kept as it was.
        /// </summary>
        void UpdatePartyPokerMirrorUrl() {
            // Set up party poker mirror url from player profile.
            string url = null;
            try {
                url = PlayerProfile.Instance.GetPartyPokerData().SiteMirrors.FirstOrDefault();
            } catch (Exception ex) {
                _logger.Error(ex, Tag("UpdatePartyPokerMirrorUrl") + " Failed to update mirror url.");
            }
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute)) {
                url = url.Replace("https://", "").Replace("www.", "").TrimEnd('/');
                // An address that strips down to nothing does not overwrite the stored mirror.
                if (!string.IsNullOrWhiteSpace(url)) {
                    AppSettings.Instance.PartyPokerMirrorUrl = url;
                }
            }
        }

        /// <summary>
        /// Marks every loaded hand, including those hidden by the current filters.
        /// </summary>
        void MarkImportedHandHistoryAsFromSite() {
            foreach (KeyValuePair<long, HandDetailViewModel> kvp in _localHands) {
                kvp.Value.MarkAsFromSite();
            }
        }

        void UpdateExportHandHistoryVisibility() {
            // Both export view models get the same value: collapsed when Hands is null or empty,
            // visible otherwise.
            TournExportViewModel.ExportHandHistoryVisiblity = Hands == null || Hands.Count == 0 ?
                Visibility.Collapsed : Visibility.Visible;
            HandExportViewModel.ExportHandHistoryVisiblity = Hands == null || Hands.Count == 0 ?
                Visibility.Collapsed : Visibility.Visible;
        }
        #endregion
    }
}
