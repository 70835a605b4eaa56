/*
 * Groups method names as string constants, so callers share one spelling for each name instead of
 * repeating literals. Each value equals its constant's name, with the two exceptions noted below.
 */
namespace DaldaFen.AldaRex.WebAPI.Models
{
    public static class ApiMethodNames
    {
        public const string Login = "Login";

        public const string GetPlayer = "GetPlayer";

        public const string GetWebUser = "GetWebUser";

        public const string GetAdvState = "GetAdvState";

        public const string GetAdvBanners = "GetAdvBanners";

        public const string GetPoolPeriod = "GetPoolPeriod";

        public const string GetIPokerData = "GetIPokerData";

        public const string GetWinamaxData = "GetWinamaxData";

        public const string GetPartyPokerData = "GetPartyPokerData";

        public const string GetPokerStarsData = "GetPokerStarsData";

        public const string GetTournDescriptions = "GetTournDescriptions";

        public const string GetPlayerTournaments = "GetPlayerTournaments";

        public const string GetPlayerPoolContracts = "GetPlayerPoolContracts";

        public const string GetPokerRoomVerificationRules = "GetPokerRoomVerificationRules";

        public const string SendActionLog = "SendActionLog";

        public const string SendTournamentList = "SendTournamentList";

        public const string SendAuditRecordList = "SendAuditRecordList";

        public const string SendAuditDownloadUrl = "SendAuditDownloadUrl";

        public const string CreateScreenName = "CreateScreenName";

        public const string ChangeScreenNameReservation = "ChangeScreenNameReservation";

        /// <summary>
        /// The value carries a V2 suffix that the constant's name lacks, so anything compared
        /// against this constant must read "UploadGGPokerokV2".
        /// </summary>
        public const string UploadGGPokerok = "UploadGGPokerokV2";

        public const string CanSendStreamLogs = "CanSendStreamLogs";

        public const string SendStreamLogs = "SendStreamLogs";

        /// <summary>
        /// This is the only lowercase value here, and C# string equality is case-sensitive, so
        /// "Webhook" would not match it.
        /// </summary>
        public const string Webhook = "webhook";
    }
}
