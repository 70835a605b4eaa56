/*
 * Handles PokerStars archives that hold one file per tournament, with hand histories matching
 * hhFile and summaries matching tsFile. Detection lists the archive and needs just one matching
 * entry. Unzip picks one of the two patterns by the hh flag, extracts the matching entries into
 * memory and merges them into a temporary text file. Zip packs the given files into a new zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using SharpCompress.Common;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public class PokerStarsArchiveMultiFileHandler : ArchiveHandlerBase
    {
        private static readonly Regex hhFile = new Regex(@"^.*HH\d+.*T\d+.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex tsFile = new Regex(@"^.*TS\d+.*T\d+.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsPokerStarsMultiFileArchive(string filePath, string password)
        {
            if (!IsArchive(filePath))
                return false;

            if (password == null)
                password = GetPasswordFromArchiveName(new FileInfo(filePath).Name);

            var content = ArchiveHelper.ListArchiveContent(filePath, password, false).ToList();

            return content.Any(x => hhFile.IsMatch(Path.GetFileName(x.Key)) || tsFile.IsMatch(Path.GetFileName(x.Key)));
        }

        /// <summary>
        /// True only when every name matches one of the two patterns; an empty list also returns
        /// true, since All holds when there are no items.
        /// </summary>
        public static bool IsPokerStarsMultiFileArchiveFiles(List<string> files)
        {
            return files.All(x => hhFile.IsMatch(Path.GetFileName(x)) || tsFile.IsMatch(Path.GetFileName(x)));
        }

        public string Unzip(string filePath, string password, bool hh = true)
        {
            var tempDir = CreateTempDirectory();
            var resultFile = Path.Combine(tempDir, Guid.NewGuid().ToString("N") + ".txt");

            if (password == null)
                password = GetPasswordFromArchiveName(new FileInfo(filePath).Name);

            var mode = hh ? ArchiveContentMode.HandHistory : ArchiveContentMode.TournSummary;

            var regex = mode == ArchiveContentMode.HandHistory ? hhFile : tsFile;

            var content = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password, regex);

            // Summaries are joined with blank lines dropped; hand histories keep them, with an
            // empty line after each file's content.
            MergeTextFiles(resultFile, content.Values, mode == ArchiveContentMode.TournSummary);

            return resultFile;
        }

        public string Zip(List<string> files)
        {
            var resultZip = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".zip");

            ArchiveHelper.CreateArchive(files, resultZip, new string[] { "€" });

            return resultZip;
        }
    }
}
