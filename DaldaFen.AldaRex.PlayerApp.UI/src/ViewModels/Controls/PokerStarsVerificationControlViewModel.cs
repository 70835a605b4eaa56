/*
 * Backs a popup for poker-room verification in two ways: sending an audit download link with its
 * password to the player profile, or importing hand histories from a download link or from locally
 * picked files. Links are checked against regex patterns from the profile's verification rules
 * before anything is sent. A hand-history import closes the popup and raises
 * PSVerificationChangedEvent, leaving the import itself to the subscriber. Picking files stores
 * their full paths and writes LocalPathTitle into HandHistoryLink, which tells ImportHandHistory
 * to use the stored list.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.DLL.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class PokerStarsVerificationControlViewModel
    {
        private static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

        /// <summary>
        /// Marker text that stands in HandHistoryLink after a file pick; both ImportHandHistory and
        /// the visibility converter compare against it.
        /// </summary>
        public static readonly string LocalPathTitle = "Local files";

        /// <summary>
        /// Recreated on every SendAudit and passed to Task.Run with the send.
        /// </summary>
        private CancellationToken _token;
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// True only while SelectHandHistoryFiles runs, so that its reopening of the popup does not
        /// reset the form.
        /// </summary>
        private bool _keepOpen;
        /// <summary>
        /// Full paths of the last picked files; null until a pick succeeds and cleared when the
        /// popup opens fresh.
        /// </summary>
        private List<string> _localFilePath;

        private string Tag(string funcName)
        {
            return $"[{nameof(PokerStarsVerificationControlViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";
        }

        /// <summary>
        /// The protected constructor and virtual properties serve the subclass that ViewModelSource
        /// generates, which adds change notification and calls the On...Changed methods.
        /// </summary>
        public static PokerStarsVerificationControlViewModel Create() =>
            ViewModelSource.Create(() => new PokerStarsVerificationControlViewModel());

        protected PokerStarsVerificationControlViewModel()
        {
            // A setting that was never stored counts as true.
            SendHHToServer = AppSettings.Instance.SendToServerPSHH ?? true;
        }


        #region OnPropertyChanged

        /// <summary>
        /// Each fresh opening clears links, password, errors, picked files and the success flag;
        /// e.g. opening, typing a link, closing and reopening starts empty again.
        /// </summary>
        public void OnShowPopupChanged()
        {
            if (ShowPopup && !_keepOpen)
            {
                HandHistoryLink = null;
                HandHistoryError = null;

                AuditLink = null;
                AuditPassword = null;
                AuditError = null;

                _localFilePath = null;

                IsAuditSuccessVisible = false;
            }
        }

        public void OnSendHHToServerChanged()
        {
            // Written back and saved on every change, not when the popup closes.
            AppSettings.Instance.SendToServerPSHH = SendHHToServer;
            AppSettings.Save();
        }

        #endregion

        #region Services

        /// <summary>
        /// Returns null here; under the POCO convention the generated subclass returns the
        /// registered dialog service instead.
        /// </summary>
        protected virtual IOpenFileDialogService OpenFileDialogService => null;

        #endregion


        #region Bindable properties

        /// <summary>
        /// The empty delegate lets the event be raised without a null check.
        /// </summary>
        public event EventHandler<PokerStarsVerificationEventArgs> PSVerificationChangedEvent = delegate { };

        public virtual bool IsAuditBusy { get; set; }
        public virtual bool IsHHBusy { get; set; }

        public virtual bool ShowPopup { get; set; }
        public virtual bool SendHHToServer { get; set; }

        public virtual string HandHistoryLink { get; set; }
        public virtual string HandHistoryError { get; set; }

        public virtual string AuditLink { get; set; }
        public virtual string AuditPassword { get; set; }
        public virtual string AuditError { get; set; }

        public virtual bool IsAuditSuccessVisible { get; set; }

        #endregion


        #region Commands

        public void Close()
        {
            ShowPopup = false;
        }

        public void SendAudit()
        {
            var url = AuditLink;
            var pass = AuditPassword;
            // Both fields need non-whitespace text, otherwise the call does nothing and shows no
            // error.
            if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(pass))
                return;

            var validateRules = PlayerProfile.Instance.GetPokerRoomVerificationRules();
            // Comparing with true folds missing rules, missing patterns and no match into one
            // case; e.g. null rules yield null, which is not true, so the error is shown.
            if (validateRules?.PokerStars?.AuditHistoryRegexPatterns?.Any(pattern => Regex.IsMatch(url, pattern)) != true)
            {
                AuditError = validateRules?.PokerStars?.AuditHistoryWrongFormatMessage ?? "Error! Wrong download url format";
                return;
            }

            IsAuditBusy = true;
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            // The send runs off the UI thread; the continuation runs on the caller's
            // synchronization context, so SendAudit must be called from the UI thread for the
            // bound properties to be set there.
            Task.Run(() => PlayerProfile.Instance.SendAuditDownloadUrl(url, pass), _token)
                .ContinueWith(t =>
                {
                    IsAuditBusy = false;
                    if (t.IsFaulted)
                    {
                        // The task wraps the thrown exception in an AggregateException, so its
                        // inner exception carries the message shown.
                        _logger.Error(t.Exception.InnerException, Tag(nameof(SendAudit)) + $" Failed to send audit download url.");
                        AuditError = t.Exception.InnerException.Message;
                    }
                    else
                    {
                        IsAuditSuccessVisible = true;
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void ImportHandHistory()
        {
            if (HandHistoryLink == null)
            {
                return;
            }

            // The marker means files were picked, so the stored paths are sent instead of the link
            // text, with no pattern check.
            if (HandHistoryLink == LocalPathTitle)
            {
                if (_localFilePath != null)
                {
                    ShowPopup = false;
                    PSVerificationChangedEvent(this, new PokerStarsVerificationEventArgs(_localFilePath, ImportHandHistorySource.File, SendHHToServer));
                }
                else
                {
                    HandHistoryError = "Error! Wrong file path";
                }

                return;
            }

            var validateRules = PlayerProfile.Instance.GetPokerRoomVerificationRules();
            if (validateRules?.PokerStars?.HandHistoryRegexPatterns?.Any(pattern => Regex.IsMatch(HandHistoryLink, pattern)) != true)
            {
                HandHistoryError = validateRules?.PokerStars?.HandHistoryWrongFormatMessage ?? "Error! Wrong download url format";
                return;
            }

            ShowPopup = false;
            // A single link is wrapped in a list so both sources share one event shape.
            PSVerificationChangedEvent(this, new PokerStarsVerificationEventArgs(new List<string> { HandHistoryLink }, ImportHandHistorySource.Link, SendHHToServer));
        }

        public void SelectHandHistoryFiles()
        {
            // Must be set before the dialog opens, because the popup is reopened below and
            // OnShowPopupChanged would otherwise clear the picked paths.
            _keepOpen = true;

            OpenFileDialogService.Title = "Select Hands History File";
            OpenFileDialogService.Filter = "HH Files (.txt .rar .zip)|*.txt;*.rar;*.zip|All Files (*.*)|*.*";

            if (OpenFileDialogService.ShowDialog())
            {
                var files = OpenFileDialogService.Files.Select(x => x.GetFullName());
                _localFilePath = files.ToList();
                HandHistoryLink = LocalPathTitle;
            }

            ShowPopup = true; //Set show popup to true, because it shows false after any dialog
            _keepOpen = false;
        }

        #endregion
    }

    public class PokerStarsVerificationEventArgs
    {
        /// <summary>
        /// One link for the Link source, or every picked file path for the File source.
        /// </summary>
        public List<string> Path { get; set; }
        public ImportHandHistorySource Source { get; set; }
        public bool SendToServer { get; set; }

        public PokerStarsVerificationEventArgs(List<string> path, ImportHandHistorySource source, bool sendToServer)
        {
            Path = path;
            Source = source;
            SendToServer = sendToServer;
        }
    }
}
