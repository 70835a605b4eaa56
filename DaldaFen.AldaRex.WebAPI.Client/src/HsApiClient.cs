/*
 * Wraps a tracker REST API and a banner REST API behind synchronous methods that return
 * deserialized DTOs. The constructor builds two RestSharp clients from one base URL. Authenticate
 * must be called first: it logs in, keeps the returned user and puts a JWT authenticator on the
 * tracker client, and every public API method throws while no user is held. Each API method builds
 * a RestRequest and hands it to Execute. Execute logs in again on a 401 using the stored
 * credentials, retries other failures with a growing delay, and turns non-OK replies or error DTOs
 * into exceptions.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.WebAPI.Models.Banners;
using DaldaFen.AldaRex.WebAPI.Models.HyperTracker;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.NewtonsoftJson;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.WebAPI.Client
{
    public class HsApiClient
    {
        /// <summary>
        /// Thrown by every public API method while _apiUser is null, that is, before a login has
        /// succeeded.
        /// </summary>
        private const string _notAuthenticatedMessage = @"API user is not authenticated.";
        /// <summary>
        /// 24-hour clock with whole seconds and no offset; GetPlayerTournaments uses it to format
        /// its query dates.
        /// </summary>
        private const string _dateTimeFormat = @"yyyy-MM-dd HH:mm:ss";

        private readonly IRestClient _trackerClient;
        private readonly IRestClient _bannersClient;
        private readonly string _apiBaseUrl;
        /// <summary>
        /// Assigned only when a login in AuthenticateCore succeeds, and null until then. Its Token
        /// is replaced with the decrypted value right after login.
        /// </summary>
        private UserDTO _apiUser;
        /// <summary>
        /// Kept with _password so AuthenticateCore can log in again whenever a request gets a 401.
        /// </summary>
        private string _username;
        private string _password;
        
        /// <summary>
        /// Null until Authenticate has succeeded.
        /// </summary>
        public int? UserCrmID => _apiUser?.UserCrmID;

        public HsApiClient(string apiUrl)
        {
            // Trimming makes a base with or without a trailing slash give the same result: "api/"
            // and "api" both become "api/ht/" below.
            _apiBaseUrl = apiUrl.TrimEnd('/');
            _trackerClient = new RestClient(_apiBaseUrl + @"/ht/");
            _bannersClient = new RestClient(_apiBaseUrl + @"/banners/");
            _trackerClient.UseNewtonsoftJson();
            _bannersClient.UseNewtonsoftJson();
            // Set on the tracker client only, and again on each of its web requests below; the
            // banners client keeps RestSharp's default timeout.
            _trackerClient.Timeout = 6000000;

            _trackerClient.ConfigureWebRequest(r =>
            {
                // Each tracker request opens its own connection and sends its body without waiting
                // for a 100-Continue reply.
                r.KeepAlive = false;
                r.ServicePoint.Expect100Continue = false;
                r.Timeout = 6000000;
            });
        }

        #region API helpers

        /// <summary>
        /// Tracker-only counterpart of Execute with narrower handling. It has the 401 re-login loop
        /// but without the Login exclusion, and sends inside that loop run synchronously, blocking
        /// the thread for each 2-second wait. Other failures are not retried.
        /// </summary>
        private async Task<T> ExecuteAsync<T>(RestRequest request)
            where T : new()
        {
            IRestResponse<T> response = await _trackerClient.ExecuteAsync<T>(request);

            int tries = 0;
            while (tries < 10 && response.StatusCode == HttpStatusCode.Unauthorized)
            {
                tries++;
                Thread.Sleep(2000);
                AuthenticateCore();
                response = _trackerClient.Execute<T>(request);
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Status 0 means no HTTP response arrived. An HTML page in the body is taken as a
                // server or proxy page rather than API output. Both cases report the API as
                // unavailable.
                if ((int) response.StatusCode == 0 || response.Content.Contains(@"<!DOCTYPE"))
                    throw new Exception($@"API not available.");
                // Quotes are stripped, so a JSON string body "\"Wrong password\"" becomes "API:
                // Wrong password". An empty body falls back to the status name, for example
                // NotFound for 404.
                string message = response.Content.Replace("\"", "");
                if (message.Length == 0)
                    message = response.StatusCode.ToString();
                throw new Exception($@"API: {message}");
            }

            // The cast is non-null only when T is ErrorResultDTO or derives from it. Only those
            // calls can turn a 200 reply with a nonzero ErrorCode into an exception.
            ErrorResultDTO erroRresult = response.Data as ErrorResultDTO;
            if (erroRresult != null && erroRresult.ErrorCode != 0)
                throw new Exception(@"API: " + erroRresult.ErrorMessage);

            return response.Data;
        }

        /// <summary>
        /// Sends the request on the given client and returns the deserialized body, or throws.
        /// Every public API method and AuthenticateCore go through here, so retries and error
        /// translation are shared.
        /// </summary>
        private T Execute<T>(RestRequest request, IRestClient client)
            where T : new()
        {
            IRestResponse<T> response = client.Execute<T>(request);

            int tries = 0;
            // A 401 leads to a fresh login and resend, up to 10 times with 2 seconds between
            // tries. AuthenticateCore itself goes through this method, so a 401 on Login is not
            // answered with another login.
            while (tries < 10 && response.StatusCode == HttpStatusCode.Unauthorized && request.Resource != @"Login")
            {
                tries++;
                Thread.Sleep(2000);
                AuthenticateCore();
                response = client.Execute<T>(request);
            }

            // Catches any status still not OK, including a 401 left after the login loop or a 401
            // on Login itself, but without logging in again. Delays grow by one second per try:
            // 1+2+3+4+5+6 = 21 seconds of waiting before the last result is judged.
            tries = 0;
            while (tries < 6 && response.StatusCode != HttpStatusCode.OK)
            {
                tries++;
                Thread.Sleep(1000 * tries);
                response = client.Execute<T>(request);
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Unlike ExecuteAsync, RestSharp's transport error text is appended here.
                if ((int) response.StatusCode == 0 || response.Content.Contains(@"<!DOCTYPE"))
                    throw new Exception($@"API not available. {response.ErrorMessage}");
                string message = response.Content.Replace("\"", "");
                if (message.Length == 0)
                    message = response.StatusCode.ToString();
                throw new Exception($@"API: {message}");
            }

            ErrorResultDTO errorResult = response.Data as ErrorResultDTO;
            if (errorResult != null && errorResult.ErrorCode != 0)
                throw new Exception(@"API: " + errorResult.ErrorMessage);

            return response.Data;
        }
        #endregion

        #region API methods
        /// <summary>
        /// Credentials are stored before the login so later 401 handling can reuse them. If the
        /// login throws, _apiUser keeps whatever it held before.
        /// </summary>
        public void Authenticate(string username, string password)
        {
            _username = username;
            _password = password;
            AuthenticateCore();
        }

        private void AuthenticateCore()
        {
            RestRequest request = new RestRequest(@"Login", Method.POST);
            request.AddJsonBody(new LoginModel {Username = _username, Password = _password});

            // If Execute throws, neither _apiUser nor the authenticator changes.
            _apiUser = Execute<UserDTO>(request, _trackerClient);
            //Decrypt token
            _apiUser.Token = EncryptionHelper.Decrypt(_apiUser.Token, null);
            // Replaces any earlier authenticator, so the resend after a re-login carries the new
            // token. Only the tracker client gets it: a re-login caused by a 401 from a banners
            // request leaves the banners client's requests unchanged.
            _trackerClient.Authenticator = new JwtAuthenticator(_apiUser.Token);
        }

        /// <summary>
        /// Identifies the player by the logged-in user's CRM ID, not by a caller argument.
        /// </summary>
        public PlayerDTO GetPlayer()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPlayer");
            request.AddQueryParameter(@"UserCrmID", _apiUser.UserCrmID.ToString());
            return Execute<PlayerDTO>(request, _trackerClient);
        }

        /// <summary>
        /// Unlike most calls, this one queries by the user's web ID.
        /// </summary>
        public WebUserDTO GetWebsiteUser()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetWebUser");
            request.AddQueryParameter(@"UserWebID", _apiUser.UserWebID.ToString());
            return Execute<WebUserDTO>(request, _trackerClient);
        }

        /// <summary>
        /// The index is passed through as given; the client does no range check.
        /// </summary>
        public PoolPeriodDTO GetPoolPeriod(int targetPoolIndex)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPoolPeriod");
            request.AddQueryParameter(@"TargetPoolIndex", targetPoolIndex.ToString());
            return Execute<PoolPeriodDTO>(request, _trackerClient);
        }

        /// <summary>
        /// This getter and the three below send a parameterless GET and differ only in resource
        /// name.
        /// </summary>
        public SiteDataDTO GetWinamaxData()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetWinamaxData");
            return Execute<SiteDataDTO>(request, _trackerClient);
        }

        public SiteDataDTO GetIPokerData()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetIPokerData");
            return Execute<SiteDataDTO>(request, _trackerClient);
        }


        public SiteDataDTO GetPartyPokerData()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPartyPokerData");
            return Execute<SiteDataDTO>(request, _trackerClient);
        }

        public SiteDataDTO GetPokerStarsData()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPokerStarsData");
            return Execute<SiteDataDTO>(request, _trackerClient);
        }


        /// <summary>
        /// Sends no user ID; the result depends only on the server and the JWT.
        /// </summary>
        public List<TournamentDescriptionDTO> GetTournDescriptions()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetTournDescriptions");
            return Execute<List<TournamentDescriptionDTO>>(request, _trackerClient);
        }


        /// <summary>
        /// Dates go as text in _dateTimeFormat, so fractions of a second are dropped and
        /// DateTime.Kind is not sent.
        /// </summary>
        public List<TournamentDTO> GetPlayerTournaments(DateTime fromDate, DateTime toDate)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPlayerTournaments");
            request.AddQueryParameter(@"UserCrmID", _apiUser.UserCrmID.ToString());
            request.AddQueryParameter(@"FromDate", fromDate.ToString(_dateTimeFormat));
            request.AddQueryParameter(@"ToDate", toDate.ToString(_dateTimeFormat));
            return Execute<List<TournamentDTO>>(request, _trackerClient);
        }


        /// <summary>
        /// Combines the logged-in user's CRM ID with the caller's pool ID.
        /// </summary>
        public List<PoolContractDTO> GetPlayerPoolContracts(int poolID)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetPlayerPoolContracts");
            request.AddQueryParameter(@"UserCrmID", _apiUser.UserCrmID.ToString());
            request.AddQueryParameter(@"PoolID", poolID.ToString());
            return Execute<List<PoolContractDTO>>(request, _trackerClient);
        }


        /// <summary>
        /// Goes to the banners client. The enum values are sent by name, not number, and the user
        /// is given by web ID.
        /// </summary>
        public List<AdvBannerModel> GetAdvBanners(BannerPlace place, SizeOfBanner size)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetAdvBanners");
            request.AddQueryParameter(@"webUserID", _apiUser.UserWebID.ToString());
            request.AddQueryParameter(@"place", place.ToString());
            request.AddQueryParameter(@"size", size.ToString());
            return Execute<List<AdvBannerModel>>(request, _bannersClient);
        }


        /// <summary>
        /// Uses the banners client with no parameters, so it relies on the server alone.
        /// </summary>
        public AdvStateModel GetAdvState()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"GetAdvState");
            return Execute<AdvStateModel>(request, _bannersClient);
        }

        /// <summary>
        /// Sent with the CRM ID as a query parameter, like GetPlayer.
        /// </summary>
        public CanSendStreamLogsDTO CanSendStreamLogs()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"CanSendStreamLogs");
            request.AddQueryParameter(@"UserCrmID", _apiUser.UserCrmID.ToString());
            return Execute<CanSendStreamLogsDTO>(request, _trackerClient);
        }
        

        /// <summary>
        /// Parameterless GET on the tracker client; the rules returned are not cached here, so each
        /// call asks the server again.
        /// </summary>
        public PokerRoomVerificationRulesDTO GetPokerRoomVerificationRules()
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("GetPokerRoomVerificationRules");
            return Execute<PokerRoomVerificationRulesDTO>(request, _trackerClient);
        }

        /// <summary>
        /// Posts the log as JSON and discards the int reply. Failures still surface as exceptions
        /// from Execute, after its retries.
        /// </summary>
        public void SendActionLog(LogDTO log)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest(@"SendActionLog", Method.POST);
            request.AddJsonBody(log);
            Execute<int>(request, _trackerClient);
        }


        /// <summary>
        /// The resource name is SendTournamentList, singular, as the server expects it here.
        /// </summary>
        public void SendTournamentsList(TournamentListDTO list)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("SendTournamentList", Method.POST);
            request.AddJsonBody(list);
            Execute<int>(request, _trackerClient);
        }

        /// <summary>
        /// Like the other send methods, the int reply is ignored and only exceptions report
        /// failure.
        /// </summary>
        public void SendAuditRecordsList(AuditRecordMapListDTO list)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("SendAuditRecordList", Method.POST);
            request.AddJsonBody(list);
            Execute<int>(request, _trackerClient);
        }

        /// <summary>
        /// The URL and password travel together in one JSON body on the authenticated tracker
        /// client.
        /// </summary>
        public void SendAuditDownloadUrl(string url, string password)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("SendAuditDownloadUrl", Method.POST);
            request.AddJsonBody(new AuditDownloadUrlModel
            {
                Url = url,
                Password = password
            });
            Execute<int>(request, _trackerClient);
        }


        /// <summary>
        /// Unlike the send methods, this returns the int the API answers with.
        /// </summary>
        public int ChangeScreenNameReservation(int screenNameID, PokerRoomReservationEnum reservation)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("ChangeScreenNameReservation", Method.POST);
            request.AddJsonBody(new ChangeScreenNameReservationModel
            {
                ScreenNameID = screenNameID,
                Reservation = reservation
            });
            return Execute<int>(request, _trackerClient);
        }

        /// <summary>
        /// The CRM ID comes from the logged-in user, not from the caller, so a screen name can only
        /// be created for that user.
        /// </summary>
        public int CreateScreenName(PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, string screenName,
            bool isActive)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("CreateScreenName", Method.POST);
            request.AddJsonBody(new CreateScreenNameModel
            {
                UserCrmID = _apiUser.UserCrmID,
                PokerRoom = pokerRoom,
                Reservation = reservation,
                ScreenName = screenName,
                IsActive = isActive
            });

            return Execute<int>(request, _trackerClient);
        }

        /// <summary>
        /// Posts to UploadGGPokerokV2. Here the dates travel inside the JSON body, so the
        /// serializer formats them, not _dateTimeFormat.
        /// </summary>
        public UploadGGPokerokResultDTO UploadGGPokerok(DateTime fromDate, DateTime toDate, string apiKey)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("UploadGGPokerokV2", Method.POST);
            request.AddJsonBody(new UploadGGPokerokModel
            {
                UserCrmID = _apiUser.UserCrmID,
                FromDate = fromDate,
                ToDate = toDate,
                ApiKey = apiKey
            });

            return Execute<UploadGGPokerokResultDTO>(request, _trackerClient);
        }

        /// <summary>
        /// Unlike the other send methods, this returns the int reply to the caller.
        /// </summary>
        public int SendStreamLogs(StreamLogListDTO list)
        {
            if (_apiUser == null)
                throw new Exception(_notAuthenticatedMessage);

            RestRequest request = new RestRequest("SendStreamLogs", Method.POST);
            request.AddJsonBody(list);

            return Execute<int>(request, _trackerClient);
        }

        #endregion
    }
}
