/*
 * Nested user data in AuthorizationResult, filled by Json.NET from the login response; property
 * names follow the JSON keys, and IS_RSA_ASSIGNED is the only non-string value.
 */
namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class ResponseData
    {
        public string TIMEZONE_ID { get; set; }
        public string SCREEN_NAME { get; set; }
        public string EZECASH_CATEGORY { get; set; }
        public string PRODUCT_ID { get; set; }
        public string IP_COUNTRY { get; set; }
        public string ENCRYPTED_SSO_KEY { get; set; }
        public string USER_NAME { get; set; }
        public string JURISDICTION { get; set; }
        public string SEX { get; set; }
        public string EMAIL { get; set; }
        public string lastLoginTime { get; set; }
        public bool IS_RSA_ASSIGNED { get; set; }
    }
}
