using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.DLL.Tools.Helpers;

namespace DaldaFen.AldaRex.DLL.Tools.Download
{
    /// <summary>
    /// Fetches a PokerStars audit from the link the room e-mails: a zip locked with the account's password,
    /// holding the audit file named after the screen name.
    /// </summary>
    public class PokerStarsAuditHistoryDownloadFacade
    {
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Saves the archive into the folder as "{filePrefix}_{guid}.zip", unpacks it there with the password
        /// and returns the path of the audit file. A wrong password fails the unpacking.
        /// </summary>
        public async Task<string> DownloadAsync(string url, string password, string folderPath, string filePrefix, CancellationToken token)
        {
            var archivePath = Path.Combine(folderPath, filePrefix + "_" + Guid.NewGuid().ToString("N") + ".zip");
            using (var response = await http.GetAsync(url, token))
            {
                response.EnsureSuccessStatusCode();
                using (var file = File.Create(archivePath))
                {
                    await response.Content.CopyToAsync(file, token);
                }
            }

            ArchiveHelper.UnzipArchiveIntoDirectory(archivePath, password, folderPath);
            return Path.Combine(folderPath, ArchiveHelper.ListArchiveContent(archivePath, password).First().Key);
        }
    }
}
