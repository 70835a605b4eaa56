/*
 * Tracks a PokerStars settings file and exposes two on/off flags and two paths read from it,
 * raising an event for each value that changes. StartWatching points a FileSystemWatcher at the
 * file and reads it at once. After that, each write to the file triggers a short pause and a fresh
 * read under a lock. Each read parses key=value lines, and the protected setters compare old and
 * new values so handlers hear only about real changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Analytics.Jobs;
using System.Windows;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.FileWatcher
{
    public class PokerStarsIniFileWatcherNew
    {
        /// <summary>
        /// Serialises rereads so overlapping Changed events cannot parse the file and set
        /// properties at the same time.
        /// </summary>
        readonly object _locker = new object();
        private FileSystemWatcher _watcher;
        private DateTime _lastRead;

        private string _filePath;

        private bool _saveMyHands;
        private bool _saveMyTournSummaries;
        private string _saveMyHandsPath;
        private string _saveMyTournSummariesPath;

        private string Tag(string funcName)
        {
            return $"[{nameof(PokerStarsIniFileWatcherNew)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";
        }

        public event Action SaveMyHandsChanged;
        public event Action SaveMyHandsPathChanged;

        public event Action SaveMyTournSummariesChanged;
        public event Action SaveMyTournSummariesPathChanged;

        public bool SaveMyHands
        {
            get { return _saveMyHands; }
            // Because events fire only on a real change, the first read after starting fires only
            // for values that differ from false or null.
            protected set { if (_saveMyHands != value) { _saveMyHands = value; SaveMyHandsChanged?.Invoke(); } }
        }

        public bool SaveMyTournSummaries
        {
            get { return _saveMyTournSummaries; }
            protected set { if (SaveMyTournSummaries != value) { _saveMyTournSummaries = value; SaveMyTournSummariesChanged?.Invoke(); } }
        }

        public string SaveMyHandsPath
        {
            get { return _saveMyHandsPath; }
            protected set { if (_saveMyHandsPath != value) { _saveMyHandsPath = value; SaveMyHandsPathChanged?.Invoke(); } }
        }

        public string SaveMyTournSummariesPath
        {
            get { return _saveMyTournSummariesPath; }
            protected set { if (_saveMyTournSummariesPath != value) { _saveMyTournSummariesPath = value; SaveMyTournSummariesPathChanged?.Invoke(); } }
        }

        public bool IsWatching { get; private set; }

        public void StartWatching(string iniFilePath)
        {
            // Restarting on a new path drops the old watcher first, so only one watcher calls back
            // into this object.
            if (_watcher != null)
            {
                StopWatching();
            }

            _filePath = iniFilePath;
            var filePath = Path.GetDirectoryName(_filePath);
            var fileName = Path.GetFileName(_filePath);

            _watcher = new FileSystemWatcher(filePath, fileName);
            _watcher.NotifyFilter = NotifyFilters.LastWrite;
            _watcher.Changed -= OnSettingsFileChanged;
            _watcher.Changed += OnSettingsFileChanged;
            _watcher.EnableRaisingEvents = true;

            _lastRead = DateTime.MinValue;

            // The first read runs on the caller's thread, so events for the starting values fire
            // before StartWatching returns.
            GetIniFileValues();

            IsWatching = true;
        }

        public void StopWatching()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
                _watcher.Changed -= OnSettingsFileChanged;
                _watcher.Dispose();
                _watcher = null;
            }

            IsWatching = false;
        }

        private void GetIniFileValues()
        {
            var text = "";

            try
            {
                var attempts = 0;
                // Retries while the writer holds the file. Attempts start at 0, so the 21st
                // failure sees 20 and rethrows, giving at most 21 reads and about two seconds of
                // sleeps.
                while (true)
                {
                    try
                    {
                        text = File.ReadAllText(_filePath);
                        break;
                    }
                    catch
                    {
                        if (attempts++ >= 20)
                        {
                            throw;
                        }

                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, text stays empty, so every lookup below returns null. The flags
                // then become false and the paths null.
                AppGlobal.Loggers.BaseLogger.Error(ex, Tag(nameof(GetIniFileValues)) + " Failed to read file.");
            }

            // Splits on each character of Environment.NewLine, and RemoveEmptyEntries drops the
            // empty piece left between a carriage return and a line feed.
            var optionsArray = text.Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries);

            // Any value other than exactly 1, including a missing key, gives false.
            SaveMyHands = GetDataFromIni("SaveMyHands", optionsArray) == "1";
            SaveMyHandsPath = GetDataFromIni("SaveMyHandsPath", optionsArray);
            SaveMyTournSummaries = GetDataFromIni("SaveMyTournSummaries", optionsArray) == "1";
            SaveMyTournSummariesPath = GetDataFromIni("SaveMyTournSummariesPath", optionsArray);
        }

        private string GetDataFromIni(string key, string[] optionsArray)
        {
            // Appending = keeps SaveMyHands from matching a SaveMyHandsPath line, because Contains
            // finds the key anywhere in a line.
            if (!key.Contains("="))
            {
                key += "=";
            }

            var value = optionsArray.FirstOrDefault(x => x.Contains(key));
            if (value == null)
            {
                return null;
            }

            // Keeps the text after the key, so 'SaveMyHands=1' with the 12-character key
            // 'SaveMyHands=' gives '1'.
            value = value.Substring(key.Length);
            value = value.Replace("\x0010", "");
            return value;
        }

        private void OnSettingsFileChanged(object sender, FileSystemEventArgs e)
        {
            lock (_locker)
            {
                // The pause gives the writer time to finish before the file is read again.
                Thread.Sleep(100);
                GetIniFileValues();
            }
        }
    }
}
