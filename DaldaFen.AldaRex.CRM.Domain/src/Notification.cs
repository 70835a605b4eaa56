/*
 * A notification for one user with text, tag, type and creation time.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Notification
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// ContractId and ReadDate are nullable, so a notification may have no contract and no read
        /// time.
        /// </summary>
        public int? ContractId { get; set; }
        public string Message { get; set; }
        public NotificationTag Tag { get; set; }
        public NotificationType Type { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ReadDate { get; set; }

        public virtual User User { get; set; }
        public virtual Contract Contract { get; set; }
    }
}
