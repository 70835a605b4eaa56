/*
 * A Value with a Sign string and a creation time, recorded against one web user.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTransaction
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public double Value { get; set; }
        public string Sign { get; set; }
        public DateTime CreateDate { get; set; }

        public virtual WebUser User { get; set; }
    }
}
