/*
 * Stores one bonus value for an optional web user, with an expiry date and a boolean status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBonus
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public double Value { get; set; }
        public DateTime Expires { get; set; }
        public bool Status { get; set; }

        public virtual WebUser User { get; set; }
    }
}
