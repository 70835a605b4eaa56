/*
 * A web user account holding login, profile, status, questionnaire and verification fields, with
 * an optional link to a CRM user and many child records. The constructor starts each of the twelve
 * collections empty, so records can be added to a new user without null checks. No scalar field is
 * set, so CreateDate is DateTime.MinValue and every flag is false until assigned.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebUser
    {
        public WebUser()
        {
            Transactions = new List<WebTransaction>();
            TrainingLinks = new List<WebTrainingLink>();
            LessonRequests = new List<WebLessonRequest>();
            Lessons = new List<WebLesson>();
            Bonuses = new List<WebBonus>();
            PoolReportGroups = new List<WebPoolReportGroup>();
            BlogPosts = new List<WebBlogPost>();
            BlogComments = new List<WebBlogComment>();
            BlogStats = new List<WebBlogStat>();
            ServicesRequests = new List<WebServiceRequest>();
            QuestionnaireLimits = new List<WebQuestionnaireLimit>();
            WebTablePresets = new List<WebTablePreset>();
        }
        public int Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Salt { get; set; }
        public string Roles { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// RecoverToken, ActivationToken and EmailToken are separate strings, each null until set.
        /// </summary>
        public string RecoverToken { get; set; }
        public string ActivationToken { get; set; }
        public string EmailToken { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Balance is a nullable int, so null and zero are distinct states.
        /// </summary>
        public int? Balance { get; set; }
        public bool Coach { get; set; }
        /// <summary>
        /// PlayLimit is an int while WebTrainingLink.CurrentlyPlayLimit is a double, so copying
        /// that value into PlayLimit needs an explicit conversion.
        /// </summary>
        public int PlayLimit { get; set; }
        public string Sex { get; set; }
        public string LastAgent { get; set; }
        public string LastIP { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime? LastActivity { get; set; }
        public bool LoggedIn { get; set; }
        public bool Enabled { get; set; }
        public bool Banned { get; set; }
        public string AvatarName { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string GoogleDrive { get; set; }
        public string TrainingRoom { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// CrmUserId is nullable, so a web user may exist with no CRM user linked.
        /// </summary>
        public int? CrmUserId { get; set; }
        /// <summary>
        /// Status and StatusChanged are separate auto-properties, so setting Status does not update
        /// StatusChanged.
        /// </summary>
        public WebUserStatus Status { get; set; }
        public DateTime? StatusChanged { get; set; }
        /// <summary>
        /// StepQuestionnaire is a non-nullable int that starts at 0.
        /// </summary>
        public int StepQuestionnaire { get; set; }
        public int? Abi { get; set; }
        public string GamesMonth { get; set; }
        public string Graphic1 { get; set; }
        public string Graphic2 { get; set; }
        public string Promocode { get; set; }
        public string About { get; set; }
        public string VerfFile1 { get; set; }
        public string VerfFile2 { get; set; }
        public string Google2FASecret { get; set; }
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// The collections have public setters, so assigning null replaces the constructor's empty
        /// list.
        /// </summary>
        public virtual ICollection<WebTransaction> Transactions { get; set; }
        public virtual ICollection<WebTrainingLink> TrainingLinks { get; set; }
        public virtual ICollection<WebLessonRequest> LessonRequests { get; set; }
        public virtual ICollection<WebLesson> Lessons { get; set; }
        public virtual ICollection<WebBonus> Bonuses { get; set; }
        public virtual ICollection<WebPoolReportGroup> PoolReportGroups { get; set; }
        public virtual ICollection<WebBlogPost> BlogPosts { get; set; }
        public virtual ICollection<WebBlogComment> BlogComments { get; set; }
        public virtual ICollection<WebBlogStat> BlogStats { get; set; }
        public virtual ICollection<WebServiceRequest> ServicesRequests { get; set; }
        public virtual ICollection<WebQuestionnaireLimit> QuestionnaireLimits { get; set; }
        public virtual ICollection<WebTablePreset> WebTablePresets { get; set; }
    }
}
