/*
 * Maps the AdvBanner entity to the adv_banners table for Entity Framework 6, giving each property
 * a snake_case column and tying every banner to exactly one campaign.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class AdvBannerConfiguration : EntityTypeConfiguration<AdvBanner>
    {
        public AdvBannerConfiguration()
        {
            // Table
            ToTable("adv_banners");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.CampaignId).HasColumnName("campaign_id");
            Property(p => p.Image).HasColumnName("image");
            Property(p => p.Size).HasColumnName("size");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.Campaign).WithMany(p => p.Banners).HasForeignKey(p => p.CampaignId);
        }
    }
}
