/*
 * Carries a URL and a password, both marked required for model validation.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.WebAPI.Models.HyperTracker
{
    public class AuditDownloadUrlModel
    {
        [Required]
        public string Url { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
