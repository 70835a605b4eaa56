/*
 * Models an Omnidesk case for JSON exchange, mapping each property to a snake_case name through
 * JsonProperty. OmnideskCaseWrap exposes it through the interface, and SelectTypeJsonConverter
 * fills that interface with this class. One constructor builds an outgoing case from a Discord
 * user. The empty one lets Newtonsoft.Json create the object before setting its properties.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk
{
    public interface IOmnideskCase
    {
        int CaseId { get; set; }

        string Subject { get; set; }

        string UserEmail { get; set; }

        int UserId { get; set; }

        string UserCustomId { get; set; }

        string Status { get; set; }

        string Proirity { get; set; }

        string Channel { get; set; }

        string Content { get; set; }

        DateTime LastResponseAt { get; set; }

        IList<string> AttachmentUrls { get; set; }

        IDictionary<string, string> CustomFields { get; set; }
    }
    public class OmnideskCase : IOmnideskCase
    {
        public OmnideskCase()
        {

        }
        /// <summary>
        /// Priority is fixed to "low" and the subject is built from the user ID, so userId "42"
        /// gives "Case from Discord by 42". The string userId goes into UserCustomId, not the
        /// integer UserId.
        /// </summary>
        public OmnideskCase(string userId, string channel, string content, string customFieldTitle, string customFieldContent, IList<string> attachmentUrls = null)
        {
            this.UserCustomId = userId;
            this.Channel = channel;
            this.Proirity = "low";
            this.Subject = "Case from Discord by " + userId;
            this.Content = content;
            // Holds exactly one custom field, and a null customFieldTitle makes the dictionary
            // initializer throw.
            this.CustomFields = new Dictionary<string, string> {
                { customFieldTitle, customFieldContent }
            };

            // When no list is given, AttachmentUrls stays null rather than becoming empty.
            if (attachmentUrls != null)
            {
                this.AttachmentUrls = attachmentUrls;
            }
        }

        [JsonProperty("case_id")]
        public int CaseId { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("user_email")]
        public string UserEmail { get; set; }

        [JsonProperty("user_custom_id")]
        public string UserCustomId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The property keeps the name Proirity in code, while JSON reads and writes it as
        /// "priority".
        /// </summary>
        [JsonProperty("priority")]
        public string Proirity { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("last_response_at")]
        public DateTime LastResponseAt { get; set; }

        [JsonProperty("attachment_urls")]
        public IList<string> AttachmentUrls { get; set; }

        [JsonProperty("custom_fields")]
        public IDictionary<string, string> CustomFields { get; set; }
    }
}
