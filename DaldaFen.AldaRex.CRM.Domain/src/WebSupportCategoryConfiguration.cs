/*
 * Maps WebSupportCategory to support_category with Id as key. Title, sort and active are required,
 * while lang is capped at 255 characters but may be null.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebSupportCategoryConfiguration : EntityTypeConfiguration<WebSupportCategory>
    {
		public WebSupportCategoryConfiguration()
        {
            ToTable("support_category");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Title).HasColumnName("title").HasMaxLength(255).IsRequired();
            Property(p => p.Sort).HasColumnName("sort").IsRequired();
            Property(p => p.Active).HasColumnName("active").IsRequired();
            Property(p => p.Language).HasColumnName("lang").HasMaxLength(255);

            HasKey(p => p.Id);
        }
    }
}
