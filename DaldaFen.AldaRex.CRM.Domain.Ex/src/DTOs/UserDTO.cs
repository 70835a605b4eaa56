/*
 * Links a user's web and CRM identifiers with a token.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class UserDTO
    {
        public int UserWebID { get; set; }

        public int UserCrmID { get; set; }

        public string Token { get; set; }
    }
}
