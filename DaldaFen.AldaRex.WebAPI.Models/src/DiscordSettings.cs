/*
 * Holds a base URL and a token as settings for Discord.
 */
namespace DaldaFen.AldaRex.WebAPI.Models
{
    public class DiscordSettings
    {
        public string BaseUrl { get; set; }

        public string Token { get; set; }
    }
}
