/*
 * Login response shape that DoAuthorizationRequest deserializes from the decompressed JSON;
 * ExtendedToken and FbUID are typed object, so they hold whatever JSON value arrives.
 */
namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class AuthorizationResult
    {
        public bool Authenticated { get; set; }
        public string EncSSOKey { get; set; }
        public int errorCode { get; set; }
        public object ExtendedToken { get; set; }
        public object FbUID { get; set; }
        public string InterceptorName { get; set; }
        public ResponseData ResponseData { get; set; }
        public string ScreenName { get; set; }
        public string TokenId { get; set; }
        public string UserName { get; set; }
    }
}
