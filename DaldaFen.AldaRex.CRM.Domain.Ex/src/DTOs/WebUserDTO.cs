/*
 * Carries a web user's username and email address, nothing more.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class WebUserDTO
    {
        public string Username { get; set; }

        public string Email { get; set; }
    }
}
