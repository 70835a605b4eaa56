using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// A blog tag with a main-language and an English title.
    /// </summary>
    public class WebBlogTag
    {
        public int Id { get; set; }
        public string Slug { get; set; }
        public string Title { get; set; }
        public string TitleEn { get; set; }

        public virtual ICollection<WebBlogPost> Posts { get; set; }

        public WebBlogTag()
        {
            Posts = new List<WebBlogPost>();
        }
    }
}
