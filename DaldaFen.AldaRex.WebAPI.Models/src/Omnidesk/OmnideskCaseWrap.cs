/*
 * Wraps a case under the JSON key "case", and SelectTypeJsonConverter reads the interface-typed
 * Case as an OmnideskCase.
 */
using DaldaFen.AldaRex.WebAPI.Models.Helpers;
using Newtonsoft.Json;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskCaseWrap
    {
        IOmnideskCase Case { get; set; }
    }
    public class OmnideskCaseWrap : IOmnideskCaseWrap
    {
        [JsonProperty("case")]
        [JsonConverter(typeof(SelectTypeJsonConverter<OmnideskCase>))]
        public IOmnideskCase Case { get; set; }
    }
}
