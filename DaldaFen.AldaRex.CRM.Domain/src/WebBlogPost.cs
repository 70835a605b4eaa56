/*
 * Stores one blog post with an author, a slug, a publish flag, two title and content pairs
 * (Title/Content and TitleEn/ContentEn) and optional created and modified dates, and owns its
 * comments, stats and tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{    
    public class WebBlogPost
    {
        public int Id { get; set; }
        public int AuthorId { get; set; }
        public string Slug { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string TitleEn { get; set; }
        public string ContentEn { get; set; }
        public bool IsPublished { get; set; }
        /// <summary>
        /// Nullable, so a post can have no creation or modification date.
        /// </summary>
        public DateTime? CreatedAt { get; set; }
        public DateTime? ModifiedAt { get; set; }

        public virtual WebUser Author { get; set; }
        public virtual ICollection<WebBlogComment> Comments { get; set; }
        public virtual ICollection<WebBlogStat> Stats { get; set; }
        public virtual ICollection<WebBlogTag> Tags { get; set; }

        /// <summary>
        /// All three collections start as empty lists on a new post.
        /// </summary>
        public WebBlogPost()
        {
            Comments = new List<WebBlogComment>();
            Stats = new List<WebBlogStat>();
            Tags = new List<WebBlogTag>();
        }
    }
}
