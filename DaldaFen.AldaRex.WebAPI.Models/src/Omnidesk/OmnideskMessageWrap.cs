/*
 * Wraps a message under the JSON key "message", and SelectTypeJsonConverter reads the
 * interface-typed Message as an OmnideskMessage, as the case wrapper does for cases.
 */
using DaldaFen.AldaRex.WebAPI.Models.Helpers;
using Newtonsoft.Json;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskMessageWrap
    {
        IOmnideskMessage Message { get; set; }
    }
    public class OmnideskMessageWrap : IOmnideskMessageWrap
    {
        [JsonProperty("message")]
        [JsonConverter(typeof(SelectTypeJsonConverter<OmnideskMessage>))]
        public IOmnideskMessage Message { get; set; }
    }
}
