/*
 * Models a Discord message whose single field, Content, serializes under the JSON name "content".
 */
using Newtonsoft.Json;

namespace DaldaFen.AldaRex.WebAPI.Models
{
    public interface IDiscordMessage
    {
        string Content { get; set; }
    }

    public class DiscordMessage : IDiscordMessage
    {
        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
