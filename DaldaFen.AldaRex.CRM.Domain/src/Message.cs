/*
 * A message from one user to another, with type, channel, send time, subject and body.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Message
    {
        public int Id { get; set; }
        public int SenderId { get; set; }
        public int RecipientId { get; set; }
        public MessageTypeEnum Type { get; set; }
        public MessageChannelEnum Channel { get; set; }
        public DateTime DateTime { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Both request dates are nullable, so a message may carry no date range at all.
        /// </summary>
        public DateTime? RequestBeginDate { get; set; }
        public DateTime? RequestEndDate { get; set; }

        public byte[] RowVersion { get; set; }

        public virtual User Sender { get; set; }
        public virtual User Recipient { get; set; }
    }
}
