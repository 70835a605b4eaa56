using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;

namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public static class LogsZipHelper
    {
        /// <summary>
        /// Creates new zip archive with all logs
        /// </summary>
        public static string CreateLogsArchive()
        {
            // Get directory path 
            string logsDirPath = AppGlobal.LOGS_FOLDER_PATH;
            string tempFolderPath = AppGlobal.TEMPORARY_FOLDER_PATH;
            // Zip name from the first screen name or a new unique id
            string zipArchiveName = PlayerProfile.Instance?.ScreenNames?.FirstOrDefault()?.Name ?? Guid.NewGuid().ToString("N");
            // The archive goes into the temporary folder rather than the logs folder, so it is not
            // packed into later archives.
            string zipArchivePath = Path.Combine(tempFolderPath, zipArchiveName + ".zip");

            // create zip archive
            using (ZipFile zip = new ZipFile())
            {
                // add folder with logs to zip
                zip.AddDirectory(logsDirPath);
                // add comment to zip
                zip.Comment = "This zip was created at " + System.DateTime.Now.ToString("G");
                // save zip
                zip.Save(zipArchivePath);
            }

            // return path to zip archive
            return zipArchivePath;
        }
    }
}
