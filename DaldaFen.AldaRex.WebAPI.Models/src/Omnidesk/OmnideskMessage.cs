/*
 * Models an Omnidesk message for JSON, mapping each property to a snake_case name. Attachments
 * come in two shapes: a flat list of URL strings and a list of attachment objects.
 */
using DaldaFen.AldaRex.WebAPI.Models.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskMessage
    {
        int MessageId { get; set; }

        int UserId { get; set; }

        string Content { get; set; }

        int CaseId { get; set; }

        IList<string> AttachmentUrls { get; set; }

        IList<OmnideskAttachment> Attachments { get; set; }
    }
    public class OmnideskMessage : IOmnideskMessage
    {
        [JsonProperty("message_id")]
        public int MessageId { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("case_id")]
        public int CaseId { get; set; }

        [JsonProperty("attachment_urls")]
        public IList<string> AttachmentUrls { get; set; }

        /// <summary>
        /// Read through SelectTypeJsonConverter as a List&lt;OmnideskAttachment&gt;, which fits the
        /// declared IList. OmnideskWebhook.WrapLineAttachments reads these entries.
        /// </summary>
        [JsonProperty("attachments")]
        [JsonConverter(typeof(SelectTypeJsonConverter<List<OmnideskAttachment>>))]
        public IList<OmnideskAttachment> Attachments { get; set; }
    }
}
