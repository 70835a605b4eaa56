/*
 * A news item with title, content and link in two versions, the EN fields beside the plain ones,
 * plus date, category, active flag, thumbnail and an optional update time.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebNews
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string TitleEN { get; set; }
        public string Content { get; set; }
        public string ContentEN { get; set; }
        public string Link { get; set; }
        public string LinkEN { get; set; }
        public DateTime Date { get; set; }
        public string Category { get; set; }
        public bool Activity { get; set; }
        public string Thumbnail { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
