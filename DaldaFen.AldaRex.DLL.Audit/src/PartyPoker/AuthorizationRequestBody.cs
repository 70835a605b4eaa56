/*
 * Login fields that AddBodyToAuthorizationReqest serializes to JSON, with keys spelled exactly as
 * the property names.
 */
namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class AuthorizationRequestBody
    {
        public string password { get; set; }
        public bool submitted { get; set; }
        public string slimLogin { get; set; }
        public string userName { get; set; }
    }
}
