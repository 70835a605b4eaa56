/*
 * Links one web user to one tournament description by UserId and TournDescId.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebQuestionnaireLimit
    {
        public int Id { get; set; }

        public int UserId { get; set; }
        public int TournDescId { get; set; }

        public virtual WebUser User { get; set; }
        public virtual TournamentDescription TournDesc { get; set; }
    }
}
