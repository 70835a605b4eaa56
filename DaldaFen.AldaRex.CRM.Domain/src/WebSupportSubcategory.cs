/*
 * A subcategory under one support category, found by CategoryId, with its own title, sort order
 * and active flag.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSupportSubcategory
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string Title { get; set; }
        public int Sort { get; set; }
        public bool Active { get; set; }

        public virtual WebSupportCategory Category { get; set; }
    }
}
