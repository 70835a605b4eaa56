/*
 * Stores one lesson request: the lesson, an optional user (UserId is nullable), an email, a
 * comment and its creation date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebLessonRequest
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public int LessonId { get; set; }
        public string Email { get; set; }
        public string Comment { get; set; }
        public DateTime CreateDate { get; set; }

        public virtual WebUser User { get; set; }
        public virtual WebLesson Lesson { get; set; }
    }
}
