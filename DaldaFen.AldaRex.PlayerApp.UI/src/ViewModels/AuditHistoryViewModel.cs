/*
 * Lets the user load an audit history from a local CSV file or download it with a URL and
 * password, and can pass that URL and password to the player profile for the server to fetch. Each
 * action marks the view model busy and runs the slow work on a thread-pool task. Load actions then
 * fill ScreenName, the date range and Records from the parsed result. A continuation on the UI
 * context clears the busy flag and reports errors. All three actions share one token source field,
 * and each replaces it when it starts.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.Tools.Download;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// DevExpress POCO generation applies: instances come from Create, whose generated subclass
    /// adds change notification to the virtual properties and implements the virtual service
    /// getters that return null here.
    /// </summary>
    [POCOViewModel]
    public class AuditHistoryViewModel
    {
        private static HTLogger _logger = AppGlobal.Loggers.BaseLogger;
        /// <summary>
        /// Each action recreates this before its task starts and hands the token to Task.Run or to
        /// the download call.
        /// </summary>
        private CancellationToken _token;
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Func used to log correct threadId.
        /// </summary>
        private string Tag(string funcName) => $"[AuditHistoryViewModel.{ funcName }] [Thread id: { Thread.CurrentThread.ManagedThreadId }]";

        public static AuditHistoryViewModel Create()
        {
            // Use this instead of the protected constructor, so that bindings get the generated
            // subclass with its change notifications.
            return ViewModelSource.Create(() => new AuditHistoryViewModel());
        }

        protected AuditHistoryViewModel() { }

        protected virtual IMessageBoxService MessageBoxService { get { return null; } }
        protected virtual IOpenFileDialogService OpenFileDialogService { get { return null; } }
        /// <summary>
        /// Set to true when an action starts and back to false in its continuation, whether the
        /// task succeeded or faulted.
        /// </summary>
        public virtual bool IsBusy { get; protected set; }

        public virtual string BusyTitle { get; protected set; }

        public virtual string ScreenName { get; protected set; }

        public virtual DateTime? BeginDate { get; protected set; }

        public virtual DateTime? EndDate { get; protected set; }

        /// <summary>
        /// The list is replaced as a whole, so change notification fires on assignment.
        /// </summary>
        public virtual List<AuditRecordMap> Records { get; protected set; }

        public void OpenFromFile()
        {
            // The filter must be set before ShowDialog; cancelling the dialog leaves every
            // property unchanged.
            OpenFileDialogService.Filter = "Text Files (.csv)|*.csv|All Files (*.*)|*.*";
            if (OpenFileDialogService.ShowDialog())
            {
                IsBusy = true;
                BusyTitle = "Reading...";
                // The path is read on the calling thread before the task starts, so the background
                // code never touches the dialog service.
                var csvPath = OpenFileDialogService.File.GetFullName();
                _tokenSource = new CancellationTokenSource();
                _token = _tokenSource.Token;
                // The parse runs on the thread pool, so the properties below are set, and their
                // change notifications raised, off the UI thread.
                Task.Run(() =>
                {
                    try
                    {
                        var rawResult = AuditHistoryHelper.ParseFile(csvPath);
                        ScreenName = rawResult.ScreenName;
                        // DatesRange needs at least two entries: index 0 is the begin date and
                        // index 1 the end date. A shorter array throws here and faults the task.
                        BeginDate = rawResult.DatesRange[0];
                        EndDate = rawResult.DatesRange[1];
                        Records = rawResult.Records;
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e, Tag(nameof(OpenFromFile)) + " Failed to parse audit history file.");
                        // Rethrowing keeps the task faulted so the continuation shows the error;
                        // for this action, logging happens only here.
                        throw;
                    }
                }, _token)
                .ContinueWith((t) =>
                {
                    // Runs on the synchronization context captured when OpenFromFile was called,
                    // so OpenFromFile must be called from the UI thread;
                    // FromCurrentSynchronizationContext throws when there is no context.
                    IsBusy = false;
                    if (t.IsFaulted)
                    {
                        // The fault arrives wrapped in an AggregateException, so the message shown
                        // is the inner exception's text.
                        MessageBoxService.ShowMessage(t.Exception.InnerException.Message, "Error");
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public void DownloadFromSite()
        {
            var viewModel = SimpleUrlViewModel.Create();
            viewModel.IsPassword = true;
            if (this.GetService<IDialogService>().ShowDialog(MessageButton.OKCancel, "Download Audit History", viewModel) == MessageResult.OK)
            {
                // A null or empty URL or password ends the action silently, with no busy state and
                // no message.
                if (viewModel.Url?.Length > 0)
                {
                    if (viewModel.Password?.Length > 0)
                    {
                        IsBusy = true;
                        BusyTitle = "Downloading...";
                        _tokenSource = new CancellationTokenSource();
                        _token = _tokenSource.Token;
                        // Clears the previous result first, so a failed download leaves Records
                        // null while ScreenName and the dates keep their old values.
                        Records = null;
                        // Task.Run with an async lambda returns a task that completes only after
                        // the awaited download and the parse, so the continuation sees failures
                        // from both.
                        Task.Run(async () =>
                        {
                            // Starts empty so the finally block can run even if the failure
                            // happens before the path is built; Directory.Exists returns false for
                            // an empty path.
                            string tempFolderPath = string.Empty;
                            try
                            {
                                // Format "N" gives 32 hex digits without hyphens, so each download
                                // gets its own folder under the temporary path.
                                var uniqueFolderName = Guid.NewGuid().ToString("N");
                                tempFolderPath = Path.Combine(AppGlobal.TEMPORARY_FOLDER_PATH, uniqueFolderName);

                                if (!Directory.Exists(tempFolderPath))
                                {
                                    Directory.CreateDirectory(tempFolderPath);
                                }

                                // Passes the URL, password, target folder, the fixed "ht" argument
                                // and the shared token, and gets back the path of the saved file,
                                // which is parsed before the folder is removed.
                                var downloadedFilePath = await new PokerStarsAuditHistoryDownloadFacade().DownloadAsync(
                                    viewModel.Url,
                                    viewModel.Password,
                                    tempFolderPath,
                                    "ht",
                                    _token);

                                var rawResult = AuditHistoryHelper.ParseFile(downloadedFilePath);
                                ScreenName = rawResult.ScreenName;
                                BeginDate = rawResult.DatesRange[0];
                                EndDate = rawResult.DatesRange[1];
                                Records = rawResult.Records;
                            }
                            finally
                            {
                                // Cleanup failures are only logged, so they neither replace a
                                // download or parse exception nor fault a successful run.
                                try
                                {
                                    if (Directory.Exists(tempFolderPath))
                                    {
                                        // A recursive delete removes the downloaded file together
                                        // with its folder.
                                        Directory.Delete(tempFolderPath, true);
                                    }
                                }
                                catch (Exception e)
                                {
                                    _logger.Error(e, Tag(nameof(DownloadFromSite)) + " Failed to delete file.");
                                }
                            }
                        })
                        .ContinueWith((t) =>
                        {
                            IsBusy = false;
                            if (t.IsFaulted)
                            {
                                // Unlike OpenFromFile, errors here are logged in the continuation
                                // rather than inside the task.
                                _logger.Error(t.Exception.InnerException, Tag(nameof(DownloadFromSite)) + " Failed to download audit history.");
                                MessageBoxService.ShowMessage(t.Exception.InnerException.Message, "Error", MessageButton.OK);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
            }
        }

        public void SendToServer()
        {
            var viewModel = SimpleUrlViewModel.Create();
            viewModel.IsPassword = true;
            if (this.GetService<IDialogService>().ShowDialog(MessageButton.OKCancel, "Send Audit History", viewModel) == MessageResult.OK)
            {
                if (viewModel.Url?.Length > 0)
                {
                    if (viewModel.Password?.Length > 0)
                    {
                        IsBusy = true;
                        BusyTitle = "Sending...";
                        _tokenSource = new CancellationTokenSource();
                        _token = _tokenSource.Token;
                        Task.Run(() =>
                        {
                            // Only the URL and password go to PlayerProfile.Instance; nothing is
                            // parsed locally, and Records and the dates stay untouched.
                            var player = PlayerProfile.Instance;
                            player.SendAuditDownloadUrl(viewModel.Url, viewModel.Password);
                        }, _token)
                        .ContinueWith((t) =>
                        {
                            IsBusy = false;
                            if (t.IsFaulted)
                            {
                                _logger.Error(t.Exception.InnerException, Tag(nameof(SendToServer)) + " Failed to send audit history to the server.");
                                MessageBoxService.ShowMessage(t.Exception.InnerException.Message, "Error", MessageButton.OK);
                            }
                            else
                            {
                                // Shown whenever the task did not fault.
                                MessageBoxService.ShowMessage("Audit history file was successfully downloaded on the server.", "Message", MessageButton.OK);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
            }
        }
    }
}
