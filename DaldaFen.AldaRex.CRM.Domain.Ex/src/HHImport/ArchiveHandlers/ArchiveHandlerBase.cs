/*
 * Shared static helpers for the archive handlers. They join several text sources into one output
 * file, make a working folder under the application's base directory, take a password out of an
 * archive's file name and tell .zip or .rar names apart from others. The handlers and
 * MergeArchiveHelper call them statically. Both merge methods append to the destination, so
 * passing a new unique path gives a file that holds only the merged content.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public abstract class ArchiveHandlerBase
    {
        /// <summary>
        /// Number of lines the byte-array overload of MergeTextFiles collects in memory before
        /// flushing them to disk; it is also the list's starting capacity.
        /// </summary>
        private const int BufferSize = 50000;

        /// <summary>
        /// Decodes each byte array with a StreamReader and appends its lines to desPath in batches
        /// of up to BufferSize, so memory use stays bounded for large inputs. With skipping on,
        /// blank or whitespace-only lines are dropped. Otherwise an empty line gets an extra
        /// NewLine entry ahead of it, and each source ends with one more entry that separates its
        /// content from the next.
        /// </summary>
        public static void MergeTextFiles(string desPath, IEnumerable<byte[]> filesContent, bool skipEmptyLinesWithinSingleFile = false)
        {
            var lines = new List<string>(BufferSize);

            foreach (var bytesOfFile in filesContent)
            {
                using (var sr = new StreamReader(new MemoryStream(bytesOfFile)))
                {
                    while (!sr.EndOfStream)
                    {
                        if (skipEmptyLinesWithinSingleFile)
                        {
                            var line = sr.ReadLine();

                            if (string.IsNullOrWhiteSpace(line))
                                continue;

                            lines.Add(line);
                        }
                        else
                        {
                            var line = sr.ReadLine();

                            if (string.IsNullOrEmpty(line))
                                lines.Add(Environment.NewLine);

                            lines.Add(line);
                        }

                        // Flush the batch and reuse the list; File.AppendAllLines creates desPath
                        // on the first write and appends on later ones.
                        if (lines.Count >= BufferSize)
                        {
                            File.AppendAllLines(desPath, lines);
                            lines.Clear();
                        }
                    }
                }

                if (!skipEmptyLinesWithinSingleFile)
                    lines.Add(Environment.NewLine);
            }

            // Writes what is left under the batch size, e.g. 120,000 lines leave 20,000 here after
            // two flushes.
            if (lines.Count > 0)
            {
                File.AppendAllLines(desPath, lines);
            }
        }

        /// <summary>
        /// Streams each source file straight into desPath, which is opened in Append mode so any
        /// earlier content stays in front. The skip rules match the byte-array overload: blank
        /// lines are dropped when skipping, and otherwise each source is followed by an empty line.
        /// </summary>
        public static void MergeTextFiles(string desPath, string[] sourceFiles, bool skipEmptyLinesWithinSingleFile = false)
        {
            using (var dest = new FileStream(desPath, FileMode.Append, FileAccess.Write, FileShare.Write))
            using (var streamWriter = new StreamWriter(dest))
            {
                foreach (var sourceFile in sourceFiles)
                {
                    using (var fileStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (var sr = new StreamReader(fileStream))
                        {

                            while (!sr.EndOfStream)
                            {
                                if (skipEmptyLinesWithinSingleFile)
                                {
                                    var line = sr.ReadLine();

                                    if (string.IsNullOrWhiteSpace(line))
                                        continue;

                                    streamWriter.WriteLine(line);
                                }
                                else
                                {
                                    var line = sr.ReadLine();

                                    if (string.IsNullOrEmpty(line))
                                        streamWriter.WriteLine();

                                    streamWriter.WriteLine(line);
                                }
                            }
                        }
                    }

                    if (!skipEmptyLinesWithinSingleFile)
                        streamWriter.WriteLine();
                }
            }
        }

        /// <summary>
        /// Returns the _temp folder under the application base directory, or a subPath folder
        /// inside it, and creates it if it is absent; an existing folder is reused with whatever it
        /// already holds.
        /// </summary>
        public static string CreateTempDirectory(string subPath = null)
        {
            var dirPath = subPath == null ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp") : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp", subPath);

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            return dirPath;
        }

        /// <summary>
        /// Takes the text between the first "pwd_" and the last four characters, e.g.
        /// "data_pwd_abc.zip" gives "abc" (start 5+4=9, length 16-5-4-4=3). Returns null when the
        /// marker is absent. If fewer than four characters follow the marker, Substring throws.
        /// </summary>
        public static string GetPasswordFromArchiveName(string archiveName)
        {
            var pwdMarker = "pwd_";
            var pwdStart = archiveName.IndexOf(pwdMarker);
            if (pwdStart < 0)
                return null;

            return archiveName.Substring(pwdStart + pwdMarker.Length, archiveName.Length - pwdStart - pwdMarker.Length - 4); //minus .extension
        }

        /// <summary>
        /// The suffix check is case-sensitive, so "A.ZIP" is not treated as an archive.
        /// </summary>
        public static bool IsArchive(string archiveName)
        {
            return archiveName.EndsWith(".zip") || archiveName.EndsWith(".rar");
        }
    }
}
