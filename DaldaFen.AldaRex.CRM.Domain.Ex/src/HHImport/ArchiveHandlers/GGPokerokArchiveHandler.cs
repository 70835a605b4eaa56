/*
 * Recognises a GG archive by listing its entries and looking for a file name that fits hhFile. It
 * extracts the archive into memory and joins the extracted contents into one temporary text file,
 * and it packs a list of files into a new zip in the temp folder. When no password is given, the
 * check and the extraction both take it from the archive's own name.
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
    public class GGPokerokArchiveHandler : ArchiveHandlerBase
    {
        private static readonly Regex hhFile = new Regex(@"^GG\d+.+3max.txt$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsGGPokerokArchive(string filePath, string password)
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

            // Summary mode drops blank lines when merging; hand-history mode keeps them and puts
            // an empty line after each extracted file.
            var mode = hh ? ArchiveContentMode.HandHistory : ArchiveContentMode.TournSummary;

            var content = ArchiveHelper.UnzipArchiveIntoMemory(filePath, password, (Regex)null);

            MergeTextFiles(resultFile, content.Values, mode == ArchiveContentMode.TournSummary);

            return resultFile;
        }

        /// <summary>
        /// Each call writes a new GUID-named zip under _temp and returns its path.
        /// </summary>
        public string Zip(List<string> files)
        {
            var resultZip = Path.Combine(CreateTempDirectory(), Guid.NewGuid().ToString("N") + ".zip");

            ArchiveHelper.CreateArchive(files, resultZip, new string[] { "€" });

            return resultZip;
        }
    }
}
