/*
 * Popup view model for importing Winamax hand histories either from a download link or from local
 * archive files. SelectHandHistoryFiles stores the chosen paths and puts LocalPathTitle into the
 * link as a marker for file mode. ImportHandHistory checks the input, closes the popup and raises
 * WXVerificationChangedEvent with the paths, password, source and send-to-server flag. Each time
 * the popup opens, the entered fields are cleared, except when it reopens after the file dialog.
 * The send-to-server choice is saved to AppSettings whenever it changes.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Xpf.Core;
    using DaldaFen.AldaRex.PlayerApp;
    using DaldaFen.AldaRex.Tools.Locale;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using WebAPIClient = DaldaFen.AldaRex.WebAPI.Client;
    using WebAPIModels = DaldaFen.AldaRex.WebAPI.Models;
    using Tools = DaldaFen.AldaRex.DLL.Tools;

    public class WinamaxVerificationControlViewModel
    {
        public static WinamaxVerificationControlViewModel Create()
        {
            return ViewModelSource.Create<WinamaxVerificationControlViewModel>(() => new WinamaxVerificationControlViewModel());
        }
        /// <summary>
        /// The empty delegate lets the event be raised with no subscribers without a null check.
        /// </summary>
        public event EventHandler<WinamaxVerificationEventArgs> WXVerificationChangedEvent = delegate { };

        protected WinamaxVerificationControlViewModel()
        {
            this.SendHHToServer = AppSettings.Instance.SendToServerWXHH ?? true;
        }

        /// <summary>
        /// ViewModelSource's generated subclass supplies the view's service here, so instances must
        /// come from Create.
        /// </summary>
        protected virtual IOpenFileDialogService OpenFileDialogService { get { return null; } }

        public virtual bool IsHHBusy { get; set; }

        public virtual bool ShowPopup { get; set; }

        public virtual bool SendHHToServer { get; set; }

        public virtual string HandHistoryLink { get; set; }

        public virtual string HandHistoryError { get; set; }

        public virtual string HandHistoryPassword { get; set; }

        private static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

        private CancellationToken _token;
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Set only while the file dialog runs, so reopening the popup afterwards keeps the
        /// selection.
        /// </summary>
        private bool _keepOpen = false;

        public static readonly string LocalPathTitle = "Local files";

        public void OnShowPopupChanged()
        {
            // Opening the popup normally clears the fields left over from the previous use.
            if (ShowPopup && !_keepOpen)
            {
                HandHistoryLink = null;
                HandHistoryError = null;
                HandHistoryPassword = null;
                _localFilePath = null;
            }
        }

        public void OnSendHHToServerChanged()
        {
            AppSettings.Instance.SendToServerWXHH = SendHHToServer;
            AppSettings.Save();
        }

        /// <summary>
        /// Full paths from the last successful file dialog selection, or null.
        /// </summary>
        private List<string> _localFilePath;

        public void Close()
        {
            ShowPopup = false;
        }

        public void ImportHandHistory()
        {
            if (HandHistoryLink == null)
                return;

            // A link equal to LocalPathTitle selects file mode, which takes its paths from
            // _localFilePath.
            if (HandHistoryLink == LocalPathTitle)
            {
                if (_localFilePath != null)
                {
                    this.ShowPopup = false;
                    WXVerificationChangedEvent(this, new WinamaxVerificationEventArgs(_localFilePath, HandHistoryPassword, ImportHandHistorySource.File, SendHHToServer));
                }
                else
                {
                    // Setting the error and returning leaves the popup open for correction.
                    HandHistoryError = OmnipresentLanguageDictionary.Current.LocaleTagProvider.GetCommandString("parser_imp_wrong_file|Error! Wrong file path");
                    return;
                }
            }
            else
            {
                var verificationRules = PlayerProfile.Instance.GetPokerRoomVerificationRules();

                // The link is rejected only when a pattern list exists and none of its patterns
                // match; if any part of the rules is null, the comparison is false and the link
                // passes, while an empty list rejects every link.
                if (verificationRules?.Winamax?.HandHistoryRegexPatterns?.Any(pattern => System.Text.RegularExpressions.Regex.IsMatch(HandHistoryLink, pattern)) == false)
                {
                    // The server-supplied message is preferred over the localized fallback.
                    HandHistoryError = verificationRules?.Winamax?.HandHistoryWrongFormatMessage ?? OmnipresentLanguageDictionary.Current.LocaleTagProvider.GetCommandString("parser_imp_wrong_url|Error! Wrong download url format");
                    return;
                }

                ShowPopup = false;
                WXVerificationChangedEvent(this, new WinamaxVerificationEventArgs(new List<string> { HandHistoryLink }, HandHistoryPassword, ImportHandHistorySource.Link, SendHHToServer));
            }
        }

        public void SelectHandHistoryFiles()
        {
            // Without this, setting ShowPopup to true below would wipe the paths that were just
            // chosen.
            _keepOpen = true;

            OpenFileDialogService.Title = "Select Hands History Archive";
            OpenFileDialogService.Filter = "HH Archive (.rar .zip)|*.rar;*.zip|All Files (*.*)|*.*";

            // Cancelling keeps the previous selection and link.
            if (OpenFileDialogService.ShowDialog())
            {
                _localFilePath = OpenFileDialogService.Files.Select(x => x.GetFullName()).ToList();
                HandHistoryLink = LocalPathTitle;
            }

            // The popup is reopened whether or not files were chosen.
            ShowPopup = true;
            _keepOpen = false;
        }
    }

    /// <summary>
    /// Carries the import request: file paths or a single link, the archive password, where the
    /// data comes from, and whether to send it to the server.
    /// </summary>
    public class WinamaxVerificationEventArgs
    {
        public WinamaxVerificationEventArgs(List<string> path, string password, ImportHandHistorySource source, bool sendToServer)
        {
            Path = path;
            Source = source;
            Password = password;
            SendToServer = sendToServer;
        }

        public List<string> Path { get; set; }

        public ImportHandHistorySource Source { get; set; }

        public bool SendToServer { get; set; }

        public string Password { get; set; }
    }
}
