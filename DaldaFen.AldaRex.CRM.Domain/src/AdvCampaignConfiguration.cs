/*
 * Maps AdvCampaign to the adv_campaigns table, giving each property a snake_case column and making
 * Id the key. No relationship is set here; the banner configuration defines the link from banners
 * to campaigns.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class AdvCampaignConfiguration : EntityTypeConfiguration<AdvCampaign>
    {
        public AdvCampaignConfiguration()
        {
            // Table
            ToTable("adv_campaigns");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Url).HasColumnName("url");
            Property(p => p.Name).HasColumnName("name");
            Property(p => p.Type).HasColumnName("type");
            Property(p => p.IsEnabled).HasColumnName("is_enabled");
            // Forces the store type to bigint instead of the type EF would infer from WhereToShow.
            Property(p => p.WhereToShow).HasColumnName("where_to_show").HasColumnType("bigint");
            Property(p => p.WhomToShowJson).HasColumnName("whom_to_show_json");
            Property(p => p.StartDate).HasColumnName("start_date");
            Property(p => p.EndDate).HasColumnName("end_date");
            Property(p => p.TimeStamp).HasColumnName("timestamp");
            // IsRowVersion makes this a store-generated concurrency token: EF adds it to the WHERE
            // clause of updates and deletes, so saving a stale copy fails instead of overwriting
            // newer data.
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            // Key
            HasKey(p => p.Id);
        }
    }
}
