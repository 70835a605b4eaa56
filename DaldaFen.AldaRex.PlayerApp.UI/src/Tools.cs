using System;
using System.IO;
using System.Threading.Tasks;
using Ionic.Zip;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
    public static class Tools
    {
        /// <summary>
        /// Zips the folder into a new file in the temporary folder and returns its path; the
        /// caller deletes it.
        /// </summary>
        public static Task<string> ArchiveFiles(string folderPath)
        {
            return Task.Run(() =>
            {
                string zipPath = Path.Combine(AppGlobal.TEMPORARY_FOLDER_PATH, Guid.NewGuid().ToString("N") + ".zip");
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddDirectory(folderPath);
                    zip.Save(zipPath);
                }
                return zipPath;
            });
        }
    }
}
