/*
 * Recognizes an archive holding exactly one text file whose name mentions hands, hand history or
 * HH, and passes the contents of its entries to MergeTextFiles with a new temp .txt path; a null
 * password falls back to one derived from the archive name.
 */
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public class PokerStarsArchiveSingleFileHandler : ArchiveHandlerBase
    {
        private static readonly Regex hhFile = new Regex(@"^.*(hands|Hands|handHistory|Hand History|HH).*\.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsPokerStarsSingleFileArchive(String filePath, String password)
        {
            if (!IsArchive(filePath)) return false;
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
            var members = ArchiveHelper.ListArchiveContent(filePath, password).ToList();
            // An empty archive, or one with a second entry, fails the count check before any name
            // is tested.
            return members.Count == 1 && members.All(x => hhFile.IsMatch(Path.GetFileName(x.Key)));
        }

        public string Unzip(string filePath, string password)
        {
            string outFilePath = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".txt");
            password = password ?? GetPasswordFromArchiveName(new FileInfo(filePath).Name);
            // No name filter is applied here, so Unzip takes every entry whatever the detection
            // pattern says.
            var raw = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password);
            MergeTextFiles(outFilePath, raw.Values);
            return outFilePath;
        }
    }
}
