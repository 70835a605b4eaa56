/*
 * Recognizes archives holding text files whose names begin with digits, then passes their contents
 * in key order to MergeTextFiles with a new temp .txt path, and can pack a list of files into a
 * temp .zip. When the password is null, each method that opens an archive falls back to one
 * derived from the archive's file name.
 */
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public class PokerStarsArchiveMultiFileNumHandler : ArchiveHandlerBase
    {
        /// <summary>
        /// Matches, case-insensitively, names that start with one or more digits and end in .txt;
        /// it is applied to the file-name part only, never to a folder in the entry key.
        /// </summary>
        private static readonly Regex hhFile = new Regex(@"^\d+.*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsPokerStarsMultiFileNumArchive(String filePath, String password)
        {
            if (!IsArchive(filePath)) return false;
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
            return ArchiveHelper.ListArchiveContent(filePath, password)
                .ToList()
                .Any(x => hhFile.IsMatch(Path.GetFileName(x.Key)));
        }

        public static bool IsPokerStarsMultiFileNumArchiveFiles(List<String> files)
        {
            return files.All(x => hhFile.IsMatch(Path.GetFileName(x)));
        }

        public String Unzip(String filePath, string password, bool hh = true)
        {
            string outFilePath = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".txt");
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
            var raw = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password, hhFile);
            // Keys sort as strings, not as numbers, so "10.txt" comes before "2.txt".
            var allFiles = raw.OrderBy(x => x.Key).Select(x => x.Value);
            MergeTextFiles(outFilePath, allFiles);
            return outFilePath;
        }

        public String Zip(List<String> files)
        {
            string outFilePath = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".zip");
            ArchiveHelper.CreateArchive(files, outFilePath, new[] { "€" });
            return outFilePath;
        }
    }
}
