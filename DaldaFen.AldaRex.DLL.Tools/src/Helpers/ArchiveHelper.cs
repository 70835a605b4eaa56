using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Writers;

namespace DaldaFen.AldaRex.DLL.Tools.Helpers
{
    /// <summary>
    /// Zip and rar access over SharpCompress. A null password opens an archive without one.
    /// </summary>
    public static class ArchiveHelper
    {
        private static IArchive Open(string filePath, string password)
        {
            return ArchiveFactory.Open(filePath, new ReaderOptions { Password = password });
        }

        /// <summary>
        /// The entries are read in full before the archive is closed; folders are left out unless
        /// includeDirectories is set.
        /// </summary>
        public static IEnumerable<IEntry> ListArchiveContent(string filePath, string password = null, bool includeDirectories = false)
        {
            using (var archive = Open(filePath, password))
            {
                return archive.Entries.Where(x => includeDirectories || !x.IsDirectory).Cast<IEntry>().ToList();
            }
        }

        /// <summary>
        /// Returns the content of each file entry by its key (the path inside the archive). The
        /// filter, when given, is tested on the file name alone.
        /// </summary>
        public static IDictionary<string, byte[]> UnzipArchiveIntoMemory(string filePath, string password, Regex filter = null)
        {
            var result = new Dictionary<string, byte[]>();
            using (var archive = Open(filePath, password))
            {
                foreach (var entry in archive.Entries.Where(x => !x.IsDirectory))
                {
                    if (filter != null && !filter.IsMatch(Path.GetFileName(entry.Key)))
                        continue;

                    using (var entryStream = entry.OpenEntryStream())
                    using (var ms = new MemoryStream())
                    {
                        entryStream.CopyTo(ms);
                        result[entry.Key] = ms.ToArray();
                    }
                }
            }
            return result;
        }

        public static void UnzipArchiveIntoDirectory(string filePath, string password, string directory)
        {
            Directory.CreateDirectory(directory);
            using (var archive = Open(filePath, password))
            {
                foreach (var entry in archive.Entries.Where(x => !x.IsDirectory))
                {
                    entry.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                }
            }
        }

        /// <summary>
        /// Zips the files flat, each under its file name with every removeFromNames string taken
        /// out of it.
        /// </summary>
        public static void CreateArchive(List<string> files, string outFilePath, string[] removeFromNames)
        {
            using (var zip = ZipArchive.Create())
            {
                foreach (var file in files)
                {
                    var name = Path.GetFileName(file);
                    foreach (var s in removeFromNames ?? new string[0])
                        name = name.Replace(s, "");

                    zip.AddEntry(name, new FileInfo(file));
                }
                zip.SaveTo(outFilePath, new WriterOptions(CompressionType.Deflate));
            }
        }

        /// <summary>
        /// Joins the file entries of all archives into one zip, keeping their paths; a path met
        /// again gets a number before its extension.
        /// </summary>
        public static void MergeArchives(List<string> archives, string password, string outFilePath)
        {
            var contents = new Dictionary<string, byte[]>();
            foreach (var archive in archives)
            {
                foreach (var entry in UnzipArchiveIntoMemory(archive, password))
                {
                    var key = entry.Key;
                    for (int i = 2; contents.ContainsKey(key); i++)
                        key = Path.ChangeExtension(entry.Key, null) + " (" + i + ")" + Path.GetExtension(entry.Key);

                    contents.Add(key, entry.Value);
                }
            }

            using (var zip = ZipArchive.Create())
            {
                foreach (var entry in contents)
                    zip.AddEntry(entry.Key, new MemoryStream(entry.Value), true);

                zip.SaveTo(outFilePath, new WriterOptions(CompressionType.Deflate));
            }
        }
    }
}
