/*
 * Carries username and password credentials, both marked required for model validation.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.WebAPI.Models.HyperTracker
{
    public class LoginModel
    {
        [Required]
        public string Username { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
