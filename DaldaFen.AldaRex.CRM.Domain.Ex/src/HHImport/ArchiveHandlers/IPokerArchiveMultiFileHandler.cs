/*
 * Detects an iPoker archive by an entry whose file name starts with digits and ends in .xml, and
 * merges those entries into one temporary .txt file. Unzip works in memory and passes hhFile to
 * the extraction. UnzipOld extracts to disk first and filters the files by name afterwards. Both
 * return a path under _temp that the caller owns.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DaldaFen.AldaRex.DLL.Tools.Helpers;
using SharpCompress.Common;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public class IPokerArchiveMultiFileHandler : ArchiveHandlerBase
    {
        private static readonly Regex hhFile = new Regex(@"^\d+.*\.xml$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsIPokerArchive(string filePath, string password)
        {
            if (!IsArchive(filePath))
                return false;

            if (password == null)
                password = GetPasswordFromArchiveName(new FileInfo(filePath).Name);

            var content = ArchiveHelper.ListArchiveContent(filePath, password, false).ToList();

            return content.Any(x => hhFile.IsMatch(Path.GetFileName(x.Key)));
        }

        public string Unzip(string filePath, string password, bool hh = true)
        {
            var tempDir = CreateTempDirectory();
            var resultFile = Path.Combine(tempDir, Guid.NewGuid().ToString("N") + ".txt");

            if (password == null)
                password = GetPasswordFromArchiveName(new FileInfo(filePath).Name);


            // Merged with the default flag, so blank lines are kept and each entry is followed by
            // an empty line.
            var content = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password, hhFile);
            MergeTextFiles(resultFile, content.Values);

            return resultFile;
        }
        public string UnzipOld(string filePath, string password, bool hh = true)
        {
            var tempDir = CreateTempDirectory();
            // The work folder and the result file get separate GUIDs; the result sits beside the
            // folder, not inside it, so it survives the recursive delete below.
            var workSubDir = Path.Combine(tempDir, Guid.NewGuid().ToString("N"));
            var resultFile = Path.Combine(tempDir, Guid.NewGuid().ToString("N") + ".txt");

            Directory.CreateDirectory(workSubDir);
            try
            {
                if (password == null)
                    password = GetPasswordFromArchiveName(new FileInfo(filePath).Name);

                ArchiveHelper.UnzipArchiveIntoDirectory(filePath, password, workSubDir);
                MergeArchive(resultFile, workSubDir);
            }
            finally
            {
                // Runs on failure too, so a failed extraction or merge leaves no extracted files
                // behind.
                Directory.Delete(workSubDir, true);
            }

            return resultFile;
        }

        private void MergeArchive(string filePath, string dirPath)
        {
            // Searches every subfolder and matches the regex against the bare file name only, so
            // folder names inside the archive have no effect.
            var files = Directory.GetFiles(dirPath, "*.*", SearchOption.AllDirectories).Where(x => hhFile.IsMatch(Path.GetFileName(x))).ToArray();
            MergeTextFiles(filePath, files);
        }
    }
}
