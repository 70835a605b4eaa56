/*
 * Joins tournament hand files from two or more archives into one text file, after proving that
 * their hand numbers follow on without a gap. Each archive is extracted to its own _temp subfolder
 * named after it. Every .txt file there is scanned for "Hand #" lines to find its lowest and
 * highest hand number, and the files are sorted by lowest number and checked pairwise. Only when
 * every check passes are the files merged, with blank lines dropped, into a new file whose path is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DaldaFen.AldaRex.DLL.Tools.Helpers;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport.ArchiveHandlers
{
    public static class MergeArchiveHelper
    {
        public static string Merge(List<string> archives)
        {
            var workDirInArchives = new List<string>();
            // Keyed by extracted file path. During the scan the list holds every hand number;
            // afterwards it holds just [min, max].
            var filesInOrder = new Dictionary<string, List<long>>();

            if (archives.Count < 2)
            {
                throw new Exception("Can't merge archives. Selected files count must be equal or greater than 2.");
            }

            foreach (var archive in archives)
            {
                // The check is case-sensitive, so ".ZIP" is rejected.
                if (!archive.EndsWith(".zip") && !archive.EndsWith(".rar"))
                {
                    throw new Exception("Can't merge archives. Only .zip and .rar archives accepted. Please select expected file extensions.");
                }

                // Two archives with the same file name share one folder.
                var workDir = ArchiveHandlerBase.CreateTempDirectory(new FileInfo(archive).Name);

                // Extracted with no password.
                ArchiveHelper.UnzipArchiveIntoDirectory(archive, null, workDir);

                workDirInArchives.Add(workDir);
            }

            foreach (var workDir in workDirInArchives)
            {
                foreach (var filePath in Directory.GetFiles(workDir, "*.txt", SearchOption.AllDirectories))
                {
                    using (var sr = new StreamReader(filePath))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.StartsWith("Hand #"))
                            {
                                if (!filesInOrder.ContainsKey(filePath))
                                {
                                    filesInOrder.Add(filePath, new List<long>());
                                }

                                // For example "Hand #1234:" gives 1234; long.Parse throws if the
                                // text is not a number or exceeds Int64.
                                var handNumberString = line.Substring("Hand #".Length).TrimEnd(' ', ':');

                                filesInOrder[filePath].Add(long.Parse(handNumberString));
                            }
                        }
                        
                        if (!filesInOrder.ContainsKey(filePath) || filesInOrder[filePath].Count == 0)
                        {
                            throw new Exception("Can't merge archives. File " + new FileInfo(filePath).Name + " contains no 'Hand #' markers.");
                        }

                        var minHandNumber = filesInOrder[filePath].Min();
                        var maxHandNumber = filesInOrder[filePath].Max();

                        // Replaces the full list with its range, e.g. hands 105, 101, 110 become
                        // [101, 110].
                        filesInOrder[filePath] = new List<long> {minHandNumber, maxHandNumber};
                    }
                }
            }

            var orderedFileInOrder = filesInOrder.OrderBy(x => x.Value.First()).ToList();

            for (int i = 0; i < orderedFileInOrder.Count - 1; i++)
            {
                var current = orderedFileInOrder[i].Value;
                var next = orderedFileInOrder[i+1].Value;

                // Ranges must touch exactly: [100, 199] followed by [200, 250] passes, but a next
                // start of 201 (a gap) or 150 (an overlap) throws.
                if (next[0] - current[1] != 1)
                {
                    throw new Exception("Can't merge archives. 'Hand #' markers are not connected.");
                }
            }

            var s = Guid.NewGuid().ToString("N");
            var archiveFileNames = string.Join(",", archives.Select(x => new FileInfo(x).Name.Replace(" ", "")));

            // Spaces are removed from the archive names, so "a b.zip" and "c.zip" produce "join
            // [ab.zip,c.zip] <guid>.txt".
            var targetFilePath = Path.Combine(ArchiveHandlerBase.CreateTempDirectory(), "join [" + archiveFileNames + "] " + s + ".txt");

            
            ArchiveHandlerBase.MergeTextFiles(targetFilePath, orderedFileInOrder.Select(x => x.Key).ToArray(), skipEmptyLinesWithinSingleFile: true);
            
            return targetFilePath;
        }

        /// <summary>
        /// Runs Merge on the thread pool; its exceptions surface when the task is awaited.
        /// </summary>
        public static Task<string> MergeAsync(List<string> archives)
        {
            return Task.Run(() => { return Merge(archives); });
        }
    }
}
