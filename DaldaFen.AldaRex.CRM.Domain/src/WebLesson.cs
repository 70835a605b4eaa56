using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// A lesson offered by a coach; users ask for it through lesson requests.
    /// </summary>
    public class WebLesson
    {
        public int Id { get; set; }
        public int CoachId { get; set; }
        public decimal? Price { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }

        public virtual WebUser Coach { get; set; }
        public virtual ICollection<WebLessonRequest> LessonRequests { get; set; }

        public WebLesson()
        {
            LessonRequests = new List<WebLessonRequest>();
        }
    }
}
