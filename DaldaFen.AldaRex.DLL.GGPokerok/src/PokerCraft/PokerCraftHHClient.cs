/*
 * Fetches one archive URL returned by PokerCraftApiClient.GetHandHistoryDownloadUrls and writes it
 * to a local path, blocking until done.
 */
using System;
using System.IO;
using System.Net.Http;

namespace DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft
{
    /// <summary>
    /// Downloads the hand-history archives whose URLs PokerCraftApiClient returns.
    /// </summary>
    public static class PokerCraftHHClient
    {
        private static readonly HttpClient http = new HttpClient();

        public static void DownloadFile(string url, string filePath)
        {
            using (var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url)))
            {
                if (!response.IsSuccessStatusCode)
                    throw new Exception(string.Format("Hand history download {0} failed: {1}", url, (int)response.StatusCode));

                // A failed status throws before File.Create, so no empty file is left behind; an
                // existing file at the path is overwritten.
                using (var file = File.Create(filePath))
                    response.Content.ReadAsStream().CopyTo(file);
            }
        }
    }
}
