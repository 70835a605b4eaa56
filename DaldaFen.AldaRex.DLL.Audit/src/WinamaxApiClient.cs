using DaldaFen.AldaRex.DLL.Audit.Winamax;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.DLL.Audit
{
    /// <summary>
    /// Client of the room's account API: signs in with e-mail, password, birth date and pincode, then reads
    /// the tournament history of a period, which comes as the room's CSV export.
    /// </summary>
    public class WinamaxApiClient
    {
        private static readonly HttpClient http = new HttpClient();

        private readonly Uri _baseUri;
        private string _email;
        private string _password;
        private DateTime _birthDate;
        private int _pincode;

        public WinamaxApiClient(string baseUrl)
        {
            _baseUri = new Uri(baseUrl.TrimEnd('/') + "/");
        }

        /// <summary>
        /// Sets the account the next calls sign in with.
        /// </summary>
        public void Authorize(string email, string password, DateTime birthDate, int pincode)
        {
            _email = email;
            _password = password;
            _birthDate = birthDate;
            _pincode = pincode;
        }

        /// <summary>
        /// The calls wait on their results on a worker thread, so a failed one (a refused sign-in too) ends
        /// the task with an AggregateException.
        /// </summary>
        public Task<List<AuditRecordMap>> GetAuditHisotryAsync(DateTime from, DateTime to, GameType gameType, CancellationToken token)
        {
            return Task.Run(() =>
            {
                var login = new StringContent(JsonConvert.SerializeObject(new { email = _email, password = _password, birthDate = _birthDate, pincode = _pincode }), Encoding.UTF8, "application/json");
                var session = (string)JObject.Parse(Read(http.PostAsync(new Uri(_baseUri, "account/login"), login, token)).Result)["token"];

                var request = new HttpRequestMessage(HttpMethod.Get, new Uri(_baseUri, string.Format("account/history?from={0:yyyy-MM-dd}&to={1:yyyy-MM-dd}&type={2}", from, to, gameType)));
                request.Headers.Add("Authorization", "Bearer " + session);
                var csv = Read(http.SendAsync(request, token)).Result;
                if (csv.Split('\n').Length < 2)
                    return new List<AuditRecordMap>();

                // The export is read by the room's CSV parser, which takes a file.
                var path = Path.Combine(Path.GetTempPath(), "Audit_" + Guid.NewGuid().ToString("N") + ".csv");
                try
                {
                    File.WriteAllText(path, csv);
                    return new WinamaxAuditHistoryParserCsvImp().ParseFile(path).Records;
                }
                finally
                {
                    File.Delete(path);
                }
            }, token);
        }

        private static async Task<string> Read(Task<HttpResponseMessage> send)
        {
            using (var response = await send)
            {
                var text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException(string.Format("Winamax request failed: {0} {1}", (int)response.StatusCode, text));
                return text;
            }
        }
    }
}
