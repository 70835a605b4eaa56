/*
 * Holds Omnidesk settings: base URL, username and password, plus a channel and a custom field
 * title.
 */
namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public class OmnideskSettings
    {
        public string BaseUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string CustomChannel { get; set; }

        public string CustomFieldTitle { get; set; }
    }
}
