/*
 * A link submitted by a web user under a link type, with moderation, agreement, play limit and
 * bonus data.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTrainingLink
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int TypeId { get; set; }
        public string Link { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// StatusChangeDate is nullable but BonusExpires is not, so BonusExpires holds
        /// DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime? StatusChangeDate { get; set; }
        public bool Moderated { get; set; }
        public bool Agree { get; set; }
        public double CurrentlyPlayLimit { get; set; }
        public double Bonus { get; set; }
        public DateTime BonusExpires { get; set; }
        public bool PlayLimitAgreed { get; set; }
        public bool Touched { get; set; }
        public string Comment { get; set; }

        public virtual WebUser User { get; set; }
        public virtual WebTrainingLinkType Type { get; set; }
    }
}
