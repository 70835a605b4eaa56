/*
 * Carries a CRM user ID, a FromDate to ToDate range and an API key, each marked required for model
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace DaldaFen.AldaRex.WebAPI.Models.HyperTracker
{
    public class UploadGGPokerokModel
    {
        [Required]
        public int UserCrmID { get; set; }
        [Required]
        public DateTime FromDate { get; set; }
        [Required]
        public DateTime ToDate { get; set; }
        [Required]
        public string ApiKey { get; set; }
    }
}
