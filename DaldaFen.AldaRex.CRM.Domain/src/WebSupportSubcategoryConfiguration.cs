/*
 * Maps WebSupportSubcategory to support_subcategory with Id as key and required title, sort and
 * active columns.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSupportSubcategoryConfiguration : EntityTypeConfiguration<WebSupportSubcategory>
    {
		public WebSupportSubcategoryConfiguration()
        {
            ToTable("support_subcategory");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.CategoryId).HasColumnName("category_id");
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255).IsRequired();
            Property(p => p.Sort).HasColumnName("sort").IsRequired();
            Property(p => p.Active).HasColumnName("active").IsRequired();

            HasKey(p => p.Id);

            // Every subcategory belongs to one Category through CategoryId, and that category
            // lists it in Subcategories.
            HasRequired(x => x.Category)
                .WithMany(x => x.Subcategories)
                .HasForeignKey(x => x.CategoryId);
        }
    }
}
