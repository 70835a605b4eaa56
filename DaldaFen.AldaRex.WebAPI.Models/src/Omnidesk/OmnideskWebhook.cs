/*
 * Models an Omnidesk webhook payload: a type string plus a message object read as OmnideskMessage.
 * WrapLineAttachments can fold that message's attachment URLs into its text.
 */
using DaldaFen.AldaRex.WebAPI.Models.Helpers;
using Newtonsoft.Json;
using System;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskWebhook
    {
        string Type { get; set; }

        IOmnideskMessage Object { get; set; }
    }
    public class OmnideskWebhook : IOmnideskWebhook
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("object")]
        [JsonConverter(typeof(SelectTypeJsonConverter<OmnideskMessage>))]
        public IOmnideskMessage Object { get; set; }

        /// <summary>
        /// Appends each attachment URL on its own line, so content Hi with URLs a and b ends as
        /// three lines: Hi, a, b. Object must be non-null, null Content leaves the text starting
        /// with a line break, and each further call appends the URLs again.
        /// </summary>
        public void WrapLineAttachments()
        {
            if (Object.Attachments != null && Object.Attachments.Count > 0)
            {
                foreach (var attachment in Object.Attachments)
                {
                    Object.Content += "\n" + attachment.Url;
                }
            }
        }
    }
}
