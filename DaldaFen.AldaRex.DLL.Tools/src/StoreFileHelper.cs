using System.IO;

namespace DaldaFen.AldaRex.DLL.Tools
{
    public static class StoreFileHelper
    {
        /// <summary>
        /// Moves the file into storeDirectory under its own name, creating the directory when it
        /// is missing. A file of the same name already there is replaced only with overwrite.
        /// </summary>
        public static void MoveFileToStore(string filePath, string storeDirectory, bool overwrite)
        {
            Directory.CreateDirectory(storeDirectory);
            File.Move(filePath, Path.Combine(storeDirectory, Path.GetFileName(filePath)), overwrite);
        }
    }
}
