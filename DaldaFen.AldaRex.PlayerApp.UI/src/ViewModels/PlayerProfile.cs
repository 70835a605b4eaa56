using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap;
using DaldaFen.AldaRex.WebAPI.Client;
using DaldaFen.AldaRex.WebAPI.Models.Banners;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// The signed-in player: one HsApiClient for the whole app, the player's screen names and the
    /// lists the calculators need, cached after their first download.
    /// </summary>
    public class PlayerProfile
    {
        static readonly Lazy<PlayerProfile> _instance = new Lazy<PlayerProfile>(() => new PlayerProfile());
        public static PlayerProfile Instance => _instance.Value;

        HsApiClient _client;
        List<PoolContractDTO> _poolContracts;
        List<TournamentDescriptionDTO> _tournamentDescriptions;

        protected PlayerProfile()
        {
            _client = new HsApiClient(AppSettings.Instance.ApiUrl);
        }

        /// <summary>
        /// Part of the server's answer when the player has no active screen name.
        /// </summary>
        public string ActivateScrNameMessage => "activate your screen name";

        public int? UserCrmID => _client.UserCrmID;

        /// <summary>
        /// The name the player signed in with; null before sign-in.
        /// </summary>
        public string UserName { get; private set; }

        public List<ScreenNameDTO> ScreenNames { get; private set; }

        /// <summary>
        /// Signs in on a new client for the address in the settings, then loads the profile. The
        /// client in use changes only when the sign-in succeeds.
        /// </summary>
        public void Login(string userName, string password)
        {
            var client = new HsApiClient(AppSettings.Instance.ApiUrl);
            client.Authenticate(userName, password);
            _client = client;
            UserName = userName;
            _poolContracts = null;
            _tournamentDescriptions = null;
            RefreshPlayerInfo();
        }

        public void RefreshPlayerInfo()
        {
            ScreenNames = _client.GetPlayer().ScreenNames;
        }

        public PoolPeriodDTO GetPoolPeriod(int targetPoolIndex) => _client.GetPoolPeriod(targetPoolIndex);

        public DatesRange GetCurrentPoolDates() => ToDatesRange(GetPoolPeriod(0));

        public DatesRange GetPreviousPoolDates() => ToDatesRange(GetPoolPeriod(-1));

        /// <summary>
        /// The app keeps Eastern time, the time of the PokerStars pool dates.
        /// </summary>
        DatesRange ToDatesRange(PoolPeriodDTO pool) => new DatesRange(pool.PokerStarsBeginDate, pool.PokerStarsEndDate);

        public List<PoolContractDTO> GetPlayerPoolContracts(int poolID)
        {
            _poolContracts = _client.GetPlayerPoolContracts(poolID);
            return _poolContracts;
        }

        /// <summary>
        /// The contracts of the last GetPlayerPoolContracts; null before it ran.
        /// </summary>
        public List<PoolContractDTO> GetCachedPlayerPoolContracts() => _poolContracts;

        public List<TournamentDescriptionDTO> GetTournamentDescriptions()
        {
            _tournamentDescriptions = _client.GetTournDescriptions();
            return _tournamentDescriptions;
        }

        public List<TournamentDescriptionDTO> GetCachedTournamentDescriptions() => _tournamentDescriptions ?? GetTournamentDescriptions();

        public List<TournamentDTO> GetPlayerTournaments(DateTime fromDate, DateTime toDate) => _client.GetPlayerTournaments(fromDate, toDate);

        public SiteDataDTO GetPartyPokerData() => _client.GetPartyPokerData();

        public PokerRoomVerificationRulesDTO GetPokerRoomVerificationRules() => _client.GetPokerRoomVerificationRules();

        public void SendAuditDownloadUrl(string url, string password) => _client.SendAuditDownloadUrl(url, password);

        public void SendAuditRecords(AuditRecordMapListDTO records) => _client.SendAuditRecordsList(records);

        /// <summary>
        /// The verified tournaments with their checksum reports (HData), outside the live session.
        /// </summary>
        public void SendTournaments(List<TournamentDetailViewModel> tournaments) => _client.SendTournamentsList(new TournamentListDTO { Tournaments = tournaments.Select(x => x.ToService()).ToList() });

        public void SendActionLog(LogDTO log) => _client.SendActionLog(log);

        public CanSendStreamLogsDTO CanSendStreamLogs() => _client.CanSendStreamLogs();

        public int SendStreamLogs(StreamLogListDTO logs) => _client.SendStreamLogs(logs);

        public AdvStateModel GetAdvState() => _client.GetAdvState();

        /// <summary>
        /// The app shows the small horizontal banners.
        /// </summary>
        public List<AdvBannerModel> GetAdvBanners(BannerPlace adPlace) => _client.GetAdvBanners(adPlace, SizeOfBanner.Horizontal_Small);

        /// <summary>
        /// The app's log folder, sent with SendLogsToServer.
        /// </summary>
        public string GetPlayerAppDataFolder() => AppGlobal.LOGS_FOLDER_PATH;
    }
}
