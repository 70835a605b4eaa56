/*
 * Maps the HandHistorySharing entity to the hand_history_sharing table for Entity Framework. It
 * gives each property a snake_case column, caps name at 256 characters and links sharings to
 * contracts many-to-many.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class HandHistorySharingConfiguration : EntityTypeConfiguration<HandHistorySharing>
    {
        public HandHistorySharingConfiguration()
        {
            ToTable("hand_history_sharing");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.Name).HasColumnName("name").HasMaxLength(256);
            Property(p => p.BeginDate).HasColumnName("period_begin_date");
            Property(p => p.EndDate).HasColumnName("period_end_date");
            Property(p => p.ExecuteDate).HasColumnName("execute_date");
            Property(p => p.AutoRepeat).HasColumnName("auto_repeat");
            Property(p => p.Archived).HasColumnName("archived");
            Property(p => p.Status).HasColumnName("status");

            HasKey(p => p.Id);
            // Neither table holds a foreign key for this link. A join table stores one row per
            // sharing and contract pair, with the left key pointing at this entity and the right
            // key at the contract.
            HasMany(p => p.Contracts)
                .WithMany(p => p.Sharings)
                .Map(at =>
                {
                    at.MapLeftKey("sharing_id");
                    at.MapRightKey("contract_id");
                    at.ToTable("hand_history_sharing_mm_hand_history_sharing_contract");
                });
        }
    }
}
