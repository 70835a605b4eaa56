/*
 * Maps messages onto the message table for Entity Framework 6, linking each one to a required
 * sender and recipient and using row_version as its concurrency token.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class MessageConfiguration : EntityTypeConfiguration<Message>
    {
        public MessageConfiguration()
        {
            ToTable("message");
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.SenderId).HasColumnName("sender_id");
            Property(p => p.RecipientId).HasColumnName("recipient_id");
            Property(p => p.DateTime).HasColumnName("date_time");
            Property(p => p.Channel).HasColumnName("channel");
            Property(p => p.Type).HasColumnName("type");
            Property(p => p.Subject).HasColumnName("subject").HasMaxLength(256);
            Property(p => p.Body).HasColumnName("body");
            // Both request dates are nullable, so a message may leave them empty.
            Property(p => p.RequestBeginDate).HasColumnName("request_begin_date").IsOptional();
            Property(p => p.RequestEndDate).HasColumnName("request_end_date").IsOptional();
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            HasKey(p => p.Id);
            // Cascade delete is off on both links, so deleting a sender or recipient that still
            // has messages is refused by the foreign key instead of removing those messages.
            HasRequired(p => p.Sender).WithMany(u => u.SentMessages).HasForeignKey(p => p.SenderId).WillCascadeOnDelete(false);
            HasRequired(p => p.Recipient).WithMany(u => u.ReceivedMessages).HasForeignKey(p => p.RecipientId).WillCascadeOnDelete(false);
        }
    }
}
