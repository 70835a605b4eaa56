/*
 * A support category with title, sort order, active flag and language that owns its subcategories;
 * the constructor starts that list empty so subcategories can be added at once.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSupportCategory
    {
        public WebSupportCategory() 
        {
            Subcategories = new List<WebSupportSubcategory>();
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public int Sort { get; set; }
        public bool Active { get; set; }
        public string Language { get; set; }

        public virtual ICollection<WebSupportSubcategory> Subcategories { get; set; }
    }
}
