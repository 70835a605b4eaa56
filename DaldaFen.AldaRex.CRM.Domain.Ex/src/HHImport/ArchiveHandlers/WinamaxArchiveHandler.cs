/*
 * Sorts Winamax archive entries by file name into hand-history files (Expresso or Deglingos) and
 * tournament-summary files, leaving out names containing Shootout, _play_, Million, SERIES or
 * POKUS, then passes the chosen group to MergeTextFiles with a new temp .txt path. Unzip does this
 * in memory, while UnzipOld extracts to a temp folder first and deletes that folder afterwards.
 * The nested SplipArchiveFiles class holds the name rules shared by both paths and by
 * VerifyArchiveAndDatFiles, which downloads a companion archive and reports how its entry names
 * and times differ from a local archive's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DaldaFen.AldaRex.DLL.Tools.Helpers;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public class WinamaxArchiveHandler : ArchiveHandlerBase
    {
        /// <summary>
        /// TS followed by digits right before .txt marks a summary, e.g. "x_TS42.txt"; the next
        /// rule accepts any .txt name containing summary.
        /// </summary>
        private static readonly Regex isSummary1 = new Regex(@"^.*TS\d+\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex isSummary2 = new Regex(@"^.*summary.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex isExpresso = new Regex(@"^.*Expresso.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex isDeglingos = new Regex(@"^.*Deglingos.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Each not* pattern runs a negative lookahead at every character, so it matches only when
        /// the word appears nowhere in the name; "Expresso_play_1.txt" fails notPlaymoney and is
        /// dropped.
        /// </summary>
        private static readonly Regex notShootout = new Regex(@"^((?!Shootout).)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex notPlaymoney = new Regex(@"^((?!_play_).)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex notMillion = new Regex(@"^((?!Million).)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex notSeries = new Regex(@"^((?!SERIES).)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex notPokus = new Regex(@"^((?!POKUS).)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsWinamaxArchive(String filePath, String password)
        {
            if (!IsArchive(filePath)) return false;
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
            // One Expresso or Deglingos entry is enough; an archive holding only summaries is not
            // recognized here.
            return ArchiveHelper.ListArchiveContent(filePath, password)
                .ToList()
                .Any(x => isExpresso.IsMatch(Path.GetFileName(x.Key)) || isDeglingos.IsMatch(Path.GetFileName(x.Key)));
        }

        public String Unzip(String filePath, string password, bool hh = true)
        {
            string outFilePath = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".txt");
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);

            var allFiles = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password);
            ArchiveContentMode mode = hh ? ArchiveContentMode.HandHistory : ArchiveContentMode.TournSummary;
            var matchedFiles = GetMatchedFiles(allFiles, mode);
            MergeTextFiles(outFilePath, matchedFiles);
            return outFilePath;
        }

        /// <summary>
        /// Classifies the dictionary keys with SplipArchiveFiles and returns the bytes of the keys
        /// in the chosen group, in the dictionary's enumeration order; any mode other than
        /// HandHistory yields summaries.
        /// </summary>
        private IEnumerable<byte[]> GetMatchedFiles(System.Collections.Generic.IDictionary<string, byte[]> allFiles, ArchiveContentMode mode)
        {
            var fileNames = new SplipArchiveFiles(allFiles.Keys.ToArray());
            var matchedFileNames = mode == ArchiveContentMode.HandHistory ? fileNames.HandHistoryFiles : fileNames.SummaryFiles;
            return allFiles.Where(x => matchedFileNames.Contains(x.Key)).Select(x => x.Value);
        }

        /// <summary>
        /// Disk-based counterpart of Unzip; the extraction folder is removed in the finally block
        /// even if merging throws, while the output path lies beside it in the base temp directory
        /// and is left alone.
        /// </summary>
        public String UnzipOld(String filePath, string password, bool hh = true)
        {
            string baseTempDirectory = CreateTempDirectory();
            string tempFilePath = Path.Combine(baseTempDirectory, Guid.NewGuid().ToString("N"));
            string outFilePath = Path.Combine(baseTempDirectory, Guid.NewGuid().ToString("N") + ".txt");
            Directory.CreateDirectory(tempFilePath);
            try
            {
                password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
                ArchiveHelper.UnzipArchiveIntoDirectory(filePath, password, tempFilePath);
                ArchiveContentMode mode = hh ? ArchiveContentMode.HandHistory : ArchiveContentMode.TournSummary;
                MergeWinamaxArchive(outFilePath, tempFilePath, mode);
            }
            finally
            {
                try
                {
                    // An IOException during cleanup is ignored so it cannot replace the returned
                    // path or an exception from merging; other exception types still propagate.
                    Directory.Delete(tempFilePath, true);
                }
                catch (IOException)
                {
                }
            }
            return outFilePath;
        }

        private void MergeWinamaxArchive(string filePath, String dirPath, ArchiveContentMode mode)
        {
            var fileNames = new SplipArchiveFiles(Directory.GetFiles(dirPath, "*.*", SearchOption.AllDirectories));
            string[] matchedFileNames;
            switch (mode)
            {
                case ArchiveContentMode.TournSummary:
                    matchedFileNames = fileNames.SummaryFiles; break;
                case ArchiveContentMode.HandHistory:
                    matchedFileNames = fileNames.HandHistoryFiles; break;
                default:
                    // Unlike GetMatchedFiles, a mode other than the two known ones throws instead
                    // of falling back to summaries.
                    throw new NotImplementedException("mode");
            }
            MergeTextFiles(filePath, matchedFileNames);
        }

        /// <summary>
        /// Classifies paths or entry keys by file name only, while each array keeps the original
        /// full strings so callers can look entries up by them.
        /// </summary>
        private class SplipArchiveFiles
        {
            public SplipArchiveFiles(String[] files)
            {
                // A name must match one of the four inclusion patterns and none of the exclusions;
                // e.g. "Expresso_Million.txt" is dropped even though it matches isExpresso.
                this.AllFiles = files
                    .Where(x => isExpresso.IsMatch(Path.GetFileName(x)) || isDeglingos.IsMatch(Path.GetFileName(x)) || isSummary1.IsMatch(Path.GetFileName(x)) || isSummary2.IsMatch(Path.GetFileName(x)))
                    .Where(x => notShootout.IsMatch(Path.GetFileName(x)) && notPlaymoney.IsMatch(Path.GetFileName(x)) && notMillion.IsMatch(Path.GetFileName(x)) && notSeries.IsMatch(Path.GetFileName(x)) && notPokus.IsMatch(Path.GetFileName(x)))
                    .ToArray();

                this.SummaryFiles = this.AllFiles
                    .Where(x => isSummary1.IsMatch(Path.GetFileName(x)) || isSummary2.IsMatch(Path.GetFileName(x)))
                    .ToArray();

                // Except also drops duplicate strings, and a name such as "Expresso_summary.txt"
                // lands only in SummaryFiles, never here.
                this.HandHistoryFiles = this.AllFiles
                    .Except(this.SummaryFiles)
                    .Where(x => isExpresso.IsMatch(Path.GetFileName(x)) || isDeglingos.IsMatch(Path.GetFileName(x)))
                    .ToArray();
            }

            public String[] HandHistoryFiles { get; }
            public String[] SummaryFiles { get; }
            public String[] AllFiles { get; }
        }

        internal static async Task DownloadFileAsync(string url, string filePath)
        {
            try
            {
                using (var webClient = new RyadelWebClient(300000))
                    await webClient.DownloadFileTaskAsync(new Uri(url), filePath);
            }
            catch (Exception ex)
            {
                // Any download failure, including a malformed URL, is rethrown as a plain
                // Exception with the original kept as InnerException.
                throw new Exception("Failed to download .dat file.", ex);
            }
        }

        /// <summary>
        /// Returns (errors, summary): errors lists classified names found on only one side and is
        /// null when both sides match; summary gives counts and time ranges. Any failure returns
        /// the exception text and an "Error: " message instead.
        /// </summary>
        public static async Task<Tuple<string, string>> VerifyArchiveAndDatFiles(string archiveFile, string datFileLink)
        {
            string datFile = null;
            try
            {
                // The download goes to a _temp folder under the application base directory,
                // created on demand, under a new random .zip name on each call.
                var tempFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp");
                if (!Directory.Exists(tempFilePath))
                {
                    Directory.CreateDirectory(tempFilePath);
                }
                var datFileName = Guid.NewGuid().ToString("N") + ".zip";
                datFile = Path.Combine(tempFilePath, datFileName);
                await DownloadFileAsync(datFileLink, datFile);

                var datEntries = ArchiveHelper.ListArchiveContent(datFile).ToList();
                // Every ".enc" occurrence is removed from the dat keys before classification, and
                // the archive keys below likewise lose every "import_".
                var datArchive = new SplipArchiveFiles(datEntries.Select(x => x.Key.Replace(".enc", "")).ToArray());
                var datTimes = datEntries.Select(x => x.LastModifiedTime).Distinct().ToList();
                // Min and Max throw on an empty entry list, which lands in the catch and yields an
                // error tuple.
                var minTimeArchive = datTimes.Min();
                var maxTimeArchive = datTimes.Max();

                var archiveEntries = ArchiveHelper.ListArchiveContent(archiveFile).ToList();
                var archArchive = new SplipArchiveFiles(archiveEntries.Select(x => x.Key.Replace("import_", "")).ToArray());
                var archTimes = archiveEntries.Select(x => x.LastModifiedTime).Distinct().ToList();
                // Despite their names, minTimeDat and maxTimeDat hold the local archive's time
                // range and are printed under the Archive files header.
                var minTimeDat = archTimes.Min();
                var maxTimeDat = archTimes.Max();

                var sbCum = new StringBuilder();

                sbCum.AppendLine($"Archive files: hh {archArchive.HandHistoryFiles.Length}, ts {archArchive.SummaryFiles.Length}");
                sbCum.AppendLine($"{minTimeDat} - {maxTimeDat}");

                sbCum.AppendLine($".Dat files: hh {datArchive.HandHistoryFiles.Length}, ts {datArchive.SummaryFiles.Length}");
                sbCum.AppendLine($"{minTimeArchive} - {maxTimeArchive}");

                sbCum.AppendLine("Files count difference " + $"{Math.Abs(archArchive.AllFiles.Length - datArchive.AllFiles.Length)}");

                var sbErrors = new StringBuilder();

                // Comparison uses whole keys after the replacements, so a folder prefix present on
                // one side only makes an otherwise matching file count as unique on both sides.
                var datFilesMinusArchiveFiles = datArchive.AllFiles.Except(archArchive.AllFiles).ToList();
                var archiveFilesMinusDatFiles = archArchive.AllFiles.Except(datArchive.AllFiles).ToList();
                // When both sides have unique names, the ERRORS marker line is appended to the
                // summary twice.
                if (datFilesMinusArchiveFiles.Count != 0)
                {
                    sbCum.AppendLine(".dat file ERRORS - see details");
                    sbErrors.AppendLine(".dat file contains unique files that hh archive doesn't contain:");
                    datFilesMinusArchiveFiles.ForEach(x => sbErrors.AppendLine(x));
                }
                if (archiveFilesMinusDatFiles.Count != 0)
                {
                    sbCum.AppendLine(".dat file ERRORS - see details");
                    sbErrors.AppendLine("hh archive contains unique files that .dat file doesn't contain:");
                    archiveFilesMinusDatFiles.ForEach(x => sbErrors.AppendLine(x));
                }

                var errors = sbErrors.Length != 0 ? sbErrors.ToString() : null;
                // The summary always holds lines by this point, so cumsum is never null on the
                // success path.
                var cumsum = sbCum.Length != 0 ? sbCum.ToString() : null;

                return new Tuple<string, string>(errors, cumsum);
            }
            catch (Exception ex)
            {
                return new Tuple<string, string>(ex.ToString(), "Error: " + ex.Message);
            }
            finally
            {
                // File.Exists returns false for a null path, so a failure before datFile is
                // assigned skips deletion; any deletion error is swallowed so it cannot replace
                // the returned tuple.
                try
                {
                    if (File.Exists(datFile))
                    {
                        File.Delete(datFile);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
