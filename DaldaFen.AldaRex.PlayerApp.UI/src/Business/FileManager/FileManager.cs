/*
 * Keeps one object of type T in a set of numbered backup files named after the given path, where
 * index 0 is a temporary write target, 1 is the newest copy and fileCount is the oldest. The
 * constructor moves the unnumbered file and any leftover index-0 file into slot 1, shifting older
 * copies up. It then loads the first file it can read, starting from 1, and deletes those that
 * fail to load. If none loads, it writes a new default instance to slot 1. Save writes to index 0
 * and rotates that file into slot 1. Reading and writing are done by the delegates the caller
 * supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.FileManager
{
    public class FileManager<T> where T : class
    {
        int _fileCount;
        string _originFilePath;
        bool _hasAnyOldFile = false;

        Func<string, T> _deserialize { get; set; }
        Action<string, T> _serialize { get; set; }

        /// <summary>
        /// Last modified file.
        /// </summary>
        public T Get { get; protected set; }

        /// <summary>
        /// T needs a public parameterless constructor for the default instance, and fileCount is
        /// the highest index kept.
        /// </summary>
        public FileManager(string filePath, Func<string, T> deserialize, Action<string, T> serialize, int fileCount = 2)
        {
            _originFilePath = filePath;
            _deserialize = deserialize;
            _serialize = serialize;
            _fileCount = fileCount;

            //main file --> X1 file
            RenameFile(filePath, 1);

            //KK0 file --> KK1 file
            RenameFile(GetFilePath(0), 1);

            //Find the most up to date file
            for (int i = 1; i <= _fileCount; ++i)
            {
                var file = GetFilePath(i);
                if (File.Exists(file))
                {
                    // Set as soon as any numbered file exists, even one that later fails to
                    // deserialize.
                    _hasAnyOldFile = true;

                    // Lower indexes are newer, so the first copy that loads wins.
                    if (SetTFromFile(file))
                        return;
                }
            }

            //Set default to first 
            Get = (T)Activator.CreateInstance(typeof(T));

            //Save method is not used to don't changeFile
            SaveCore(GetFilePath(1));
        }

        /// <summary>
        /// Get is replaced before writing, so it holds source even if the write throws. In that
        /// case the rename is never reached and slot 1 keeps the previous copy.
        /// </summary>
        public void Save(T source)
        {
            //T reference
            Get = source;

            //source to KK0
            SaveCore(GetFilePath(0));

            //KK0 to KK1
            RenameFile(GetFilePath(0), 1);
        }

        public bool CheckFirstFileExist()
        {
            return File.Exists(GetFilePath(1));
        }

        public bool FirstFileInPC()
        {
            return !_hasAnyOldFile;
        }

        /// <summary>
        /// Formats name to default with new index.
        /// </summary>
        string GetFilePath(int i)
        {
            var fileName = Path.GetFileNameWithoutExtension(_originFilePath);
            // LastIndexOf changes only the file-name part, not a matching folder name. For
            // example, "dir/settings.json" with i = 2 becomes "dir/settings2.json".
            var fileIndex = _originFilePath.LastIndexOf(fileName);

            var filePath = _originFilePath.Remove(fileIndex, fileName.Length).Insert(fileIndex, fileName + string.Format("{0}", i));

            return filePath;
        }

        bool SetTFromFile(string filePath)
        {
            try
            {
                Get = _deserialize(filePath);
                return true;
            }
            catch
            {
                //if file corrupted, delete after reading
                DeleteFile(filePath);
                return false;
            }
        }

        void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        /// <summary>
        /// Makes room by moving an existing target up one index, recursively, and deletes the file
        /// at fileCount. With fileCount 2 and slots 1 and 2 both present, moving 0 to 1 deletes 2,
        /// moves 1 to 2, then moves 0 to 1. Returns null when the source does not exist.
        /// </summary>
        string RenameFile(string filePath, int newFileIndex)
        {
            string newFile = null;

            if (File.Exists(filePath))
            {
                newFile = GetFilePath(newFileIndex);

                if (File.Exists(newFile))
                {
                    //if limit exceed, delete. else go forward.
                    if (newFileIndex == _fileCount)
                        DeleteFile(newFile);
                    else
                        RenameFile(newFile, newFileIndex + 1);
                }

                File.Move(filePath, newFile);
            }

            return newFile;
        }

        void SaveCore(string filePath)
        {
            _serialize(filePath, Get);
        }
    }
}
