/*
 * A page with title, content, active flag and creation and modification times.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebPage
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool Activity { get; set; }
        public string Content { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime ModifiedAt { get; set; }
    }
}
