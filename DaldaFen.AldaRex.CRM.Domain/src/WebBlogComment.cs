using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// A comment on a blog post by a web user.
    /// </summary>
    public class WebBlogComment
    {
        public int Id { get; set; }
        public int PostId { get; set; }
        public int AuthorId { get; set; }
        public string Content { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public bool IsPublished { get; set; }

        public virtual WebUser Author { get; set; }
        public virtual WebBlogPost Post { get; set; }
    }
}
