/*
 * Each public method builds a relative URL, and for the download-URL call also a body, then hands
 * both to Send. Send attaches the API key, sends the request synchronously over one shared
 * HttpClient and deserializes the reply into the caller's type. The calls chain together:
 * GetPlayerInfo's User supplies the brand and site ids that GetSpinAndGoTournaments takes, and its
 * tournament list feeds GetHandHistoryDownloadUrls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;
using Newtonsoft.Json;

namespace DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft
{
    /// <summary>
    /// JSON client of the PokerCraft statistics service. Every call sends the player's API key as a
    /// bearer token; times are epoch milliseconds UTC.
    /// </summary>
    public class PokerCraftApiClient
    {
        /// <summary>
        /// Used when the constructor gets no base URL.
        /// </summary>
        public static string DefaultBaseUrl { get; set; } = "http://127.0.0.1:5090/";

        /// <summary>
        /// One client is shared by every instance so connections are reused; that is why the key
        /// goes on each request message rather than on the client's default headers.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        private readonly string _apiKey;
        private readonly Uri _baseUri;

        public PokerCraftApiClient(string apiKey, string baseUrl = null)
        {
            _apiKey = apiKey;
            _baseUri = new Uri((baseUrl ?? DefaultBaseUrl).TrimEnd('/') + "/");
        }

        public PokerCraftPlayerInfo GetPlayerInfo()
        {
            return Send<PokerCraftPlayerInfo>(HttpMethod.Get, "api/player/info", null);
        }

        public PokerCraftTournamentList GetSpinAndGoTournaments(string brandId, string siteId, long fromTime, long toTime)
        {
            // Null ids are sent as empty values, not as the text "null".
            var query = string.Format("api/tournaments/spin-and-go?brandId={0}&siteId={1}&fromTime={2}&toTime={3}",
                Uri.EscapeDataString(brandId ?? ""), Uri.EscapeDataString(siteId ?? ""), fromTime, toTime);
            return Send<PokerCraftTournamentList>(HttpMethod.Get, query, null);
        }

        /// <summary>
        /// One URL per hand-history archive the service prepares for the listed tournaments.
        /// </summary>
        public List<string> GetHandHistoryDownloadUrls(PokerCraftTournamentList tournaments)
        {
            var body = new { TourneyIds = tournaments.Tournaments.Select(x => x.TourneyId).ToList() };
            return Send<List<string>>(HttpMethod.Post, "api/hand-histories/download-urls", body);
        }

        private T Send<T>(HttpMethod method, string relativeUrl, object body)
        {
            using (var request = new HttpRequestMessage(method, new Uri(_baseUri, relativeUrl)))
            {
                request.Headers.Add("Authorization", "Bearer " + _apiKey);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                using (var response = http.Send(request))
                {
                    // The body is read before the status check so that the thrown message can
                    // carry the service's reply text.
                    var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                        throw new Exception(string.Format("PokerCraft request {0} failed: {1} {2}", relativeUrl, (int)response.StatusCode, text));

                    // An empty reply body deserializes to null, so callers can get null back.
                    return JsonConvert.DeserializeObject<T>(text);
                }
            }
        }
    }
}
