/*
 * Maps ChangeLog to the change_logs_new table. Each row holds an entity id and name, a property
 * name, old and new values, a change type, a guid, details and a date, with an optional link to a
 * user.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class ChangeLogConfiguration : EntityTypeConfiguration<ChangeLog>
    {
        public ChangeLogConfiguration()
        {
            // Table
            ToTable("change_logs_new");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            // IsOptional makes user_id nullable, so entries with no user can be saved; this
            // matches the HasOptional relationship below.
            Property(p => p.UserId).HasColumnName("user_id").IsOptional();
            Property(p => p.EntityId).HasColumnName("entity_id");
            // Length caps are 128 here, then 256, 64 and 1024 below; EF validation rejects longer
            // strings on save.
            Property(p => p.EntityName).HasColumnName("entity_name").HasMaxLength(128);
            Property(p => p.PropertyName).HasColumnName("property_name").HasMaxLength(256);
            Property(p => p.OldValue).HasColumnName("old_value");
            Property(p => p.NewValue).HasColumnName("new_value");
            // ChageType is stored in a column named simply type.
            Property(p => p.ChageType).HasColumnName("type");
            Property(p => p.ChangeGuid).HasColumnName("guid").HasMaxLength(64);
            Property(p => p.ChangeDetails).HasColumnName("details").HasMaxLength(1024);
            Property(p => p.DateChanged).HasColumnName("date_changed");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasOptional(p => p.User).WithMany(p => p.ChangeLogs).HasForeignKey(p => p.UserId);
        }
    }
}
