/*
 * Maps Notification to the notifications table, where each notification belongs to one required
 * user and at most one contract.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    internal class NotificationConfiguration : EntityTypeConfiguration<Notification>
    {
        public NotificationConfiguration()
        {
            this.ToTable("notifications");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.UserId).HasColumnName("user_id");
            this.Property(p => p.Type).HasColumnName("type");
            this.Property(p => p.Tag).HasColumnName("tag");
            this.Property(p => p.Message).HasColumnName("message");
            // CreateDate is stored in sent_date, so raw SQL must use the column name rather than
            // the property name.
            this.Property(p => p.CreateDate).HasColumnName("sent_date");
            this.Property(p => p.ReadDate).HasColumnName("read_date").IsOptional();
            this.Property(p => p.ContractId).HasColumnName("contract_id").IsOptional();

            this.HasKey(p => p.Id);

            this.HasRequired(p => p.User).WithMany(p => p.Notifications).HasForeignKey(p => p.UserId);
            // ContractId is optional, so a notification row can be saved with a null contract_id.
            // It then has no Contract and appears in no contract's Notifications collection.
            this.HasOptional(p => p.Contract).WithMany(p => p.Notifications).HasForeignKey(p => p.ContractId);
        }
    }
}
