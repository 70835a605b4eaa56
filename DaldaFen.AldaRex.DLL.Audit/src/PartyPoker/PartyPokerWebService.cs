/*
 * Signs in to the room's web site with JSON requests and downloads an account's audit rows for a
 * date range. When asked, it also fills each row's tournament number by fetching every hand in
 * that range. Each audit read runs SignIn first, which caches the session cookies and the screen
 * name it returns. Later requests reuse those cookies until Authorize replaces the credentials,
 * and the three public methods share one private reader run on a thread-pool task.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.DLL.Audit.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// Client of the room's web site: signs in with the account's user name and password, then reads the
    /// account audit and the hands played. The site is the mirror the settings name at the time of each call.
    /// </summary>
    public class PartyPokerWebService
    {
        /// <summary>
        /// Read on each request, so a mirror changed in the settings takes effect without
        /// rebuilding the service.
        /// </summary>
        private readonly Func<string> _siteMirror;
        private string _userName;
        private string _password;
        /// <summary>
        /// Null means not signed in; SignIn fills it and Authorize clears it.
        /// </summary>
        private CookieCollection _cookies;
        /// <summary>
        /// Set by SignIn and used to convert hands, so GetTournamentNumbers relies on SignIn having
        /// run first.
        /// </summary>
        private ScreenName _screenName;

        public PartyPokerWebService(Func<string> siteMirror)
        {
            _siteMirror = siteMirror;
        }

        /// <summary>
        /// Sets the account the next calls sign in with.
        /// </summary>
        public void Authorize(string userName, string password)
        {
            _userName = userName;
            _password = password;
            _cookies = null;
        }

        public Task<List<AuditRecordMap>> GetAuditHistoryAsync(DatesRange datesRange, CancellationToken token)
        {
            // The action gets a room prefix, and the whole site row is kept as JSON in
            // FullTextDescription.
            return Task.Run(() => GetWebAuditHistory(datesRange, true, token).Select(x => new AuditRecordMap
            {
                DateTime = x.Date,
                Action = "(PartyPoker) " + x.Transaction,
                Amount = x.Amount,
                AccountCurrency = x.Currency,
                Number = x.TournamentNumber,
                TournDescription = x.Description,
                FullTextDescription = JsonConvert.SerializeObject(x)
            }).ToList(), token);
        }

        public Task<List<PartyPokerWebAuditHistory>> GetWebAuditHistoryAsync(DatesRange datesRange, CancellationToken token)
        {
            return Task.Run(() => GetWebAuditHistory(datesRange, false, token), token);
        }

        public Task<List<PartyPokerWebAuditHistory>> GetWebAuditHistoryWithTournNumbersAsync(DatesRange datesRange, CancellationToken token)
        {
            return Task.Run(() => GetWebAuditHistory(datesRange, true, token), token);
        }

        private List<PartyPokerWebAuditHistory> GetWebAuditHistory(DatesRange datesRange, bool withTournNumbers, CancellationToken token)
        {
            SignIn();
            // Dates go out in the sortable format with no offset; the range is treated as Eastern
            // time, as in GetTournamentNumbers.
            var request = CreateRequest(string.Format("audits?from={0:s}&to={1:s}", datesRange.BeginDate, datesRange.EndDate));
            request.AddCookies(_cookies);
            var audit = JsonConvert.DeserializeObject<List<PartyPokerWebAuditHistory>>(request.RetrieveAuditsList());

            if (withTournNumbers)
            {
                // The audit names a game by the site's reference only; its hands give the tournament number.
                var numbers = GetTournamentNumbers(datesRange, token);
                // Rows without a reference, such as cashier rows, and rows whose game had no hand
                // in range keep a null number.
                foreach (var row in audit.Where(x => x.Ref != null && numbers.ContainsKey(x.Ref)))
                {
                    row.TournamentNumber = numbers[row.Ref];
                }
            }
            return audit;
        }

        private Dictionary<string, long> GetTournamentNumbers(DatesRange datesRange, CancellationToken token)
        {
            var numbers = new Dictionary<string, long>();
            var request = CreateRequest("hands");
            request.AddCookies(_cookies);
            foreach (var metadata in JArray.Parse(request.RetrieveHandsMetadataList()))
            {
                // The hand start is in Unix milliseconds; converting it to Eastern time puts it on
                // the same clock as the range bounds.
                var start = DateTimeOffset.FromUnixTimeMilliseconds((long)metadata["Start"]).UtcDateTime.UtcToEasternTime();
                if (start < datesRange.BeginDate || start > datesRange.EndDate)
                    continue;

                // Cancellation is checked only before each in-range hand request, not during the
                // audit download.
                token.ThrowIfCancellationRequested();
                var details = CreateRequest("hands/" + (long)metadata["RoundNumber"]);
                details.AddCookies(_cookies);
                var hand = JsonConvert.DeserializeObject<PartyPokerWebHandHistory>(details.RetrieveHandDetails());
                hand.ConvertTournamentId();
                // Keyed by the site's reference; a later hand of the same game overwrites the
                // earlier entry.
                numbers[hand.Tournament.Ref] = hand.ConvertToHandHistory(_screenName).TournamentId.Value;
            }
            return numbers;
        }

        private void SignIn()
        {
            // Cached cookies skip the login request, so a session is opened once per set of
            // credentials.
            if (_cookies != null)
                return;

            var request = CreateRequest("login");
            request.Method = "POST";
            request.ContentType = "application/json";
            request.CookieContainer = new CookieContainer();
            request.AddBodyToAuthorizationReqest(new AuthorizationRequestBody { userName = _userName, password = _password, submitted = true });
            var result = request.DoAuthorizationRequest();
            // A failed login throws before any state changes, so the next call tries again.
            if (!result.Authenticated)
                throw new AuthorizationException("Wrong user name or password.", "PartyPoker sign-in error code " + result.errorCode);

            _cookies = request.GetCookies();
            _screenName = new ScreenName(result.ScreenName, null);
        }

        /// <summary>
        /// The mirror is a host ("partypoker.com", reached over https) or a full address.
        /// </summary>
        private HttpWebRequest CreateRequest(string path)
        {
            var site = _siteMirror();
            if (!site.Contains("://"))
                site = "https://" + site;
            return (HttpWebRequest)WebRequest.Create(site.TrimEnd('/') + "/" + path);
        }
    }
}
