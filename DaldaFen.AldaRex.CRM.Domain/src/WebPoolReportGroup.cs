/*
 * A titled group of selected players, stored as one string and owned by one web user.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebPoolReportGroup
    {
        public int Id { get; set; }

        public int WebUserId { get; set; }
        public string Title { get; set; }
        public string SelectedPlayers { get; set; }

        public virtual WebUser WebUser { get; set; }
    }
}
