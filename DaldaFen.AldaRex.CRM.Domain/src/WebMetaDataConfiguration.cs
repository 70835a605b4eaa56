/*
 * Maps the WebMetaData entity to web_meta_data, keyed by Id, with a unique value, a rules link, a
 * bonus validity and four K columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebMetaDataConfiguration : EntityTypeConfiguration<WebMetaData>
    {
        public WebMetaDataConfiguration()
        {
            ToTable("web_meta_data");
            Property(p => p.Id).HasColumnName("id");
            // This mapping only caps UniqueValue at 255 characters; it declares no index on it.
            Property(p => p.UniqueValue).HasColumnName("unique_value").HasMaxLength(255);
            Property(p => p.RulesLink).HasColumnName("rules_link").HasMaxLength(255);
            // BonusValidity and K1 to K4 keep the database types that conventions give their
            // property types.
            Property(p => p.BonusValidity).HasColumnName("bonus_validity");
            Property(p => p.K1).HasColumnName("k1");
            Property(p => p.K2).HasColumnName("k2");
            Property(p => p.K3).HasColumnName("k3");
            Property(p => p.K4).HasColumnName("k4");

            HasKey(p => p.Id);
        }
    }
}
