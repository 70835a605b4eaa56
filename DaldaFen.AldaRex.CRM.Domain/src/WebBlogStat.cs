/*
 * Records one action on a blog post at a given time. The visitor is optional because VisitorId is
 * nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebBlogStat
    {
        public int Id { get; set; }
        public int PostId { get; set; }
        public int? VisitorId { get; set; }
        public DateTime DateTime { get; set; }
        public string Action { get; set; }

        public virtual WebUser Visitor { get; set; }
        public virtual WebBlogPost Post { get; set; }
    }
}
