/*
 * A titled column preset for a table type, carrying a flag, owned by a web user, or by none when
 * UserId is null.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebTablePreset
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public string Title { get; set; }
        public string Columns { get; set; }
        public string Type { get; set; }
        public int Flag { get; set; }

        public virtual WebUser User { get; set; }
    }
}
