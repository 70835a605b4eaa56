/*
 * Maps hand history sharing contracts to the contract_type_poker_hh_sharing table and gives six
 * properties snake_case columns. No key is set here, and any property not listed keeps Entity
 * Framework's conventional column name.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class HandHistorySharingContractConfiguration : EntityTypeConfiguration<HandHistorySharingContract>
    {
        public HandHistorySharingContractConfiguration()
        {
            this.ToTable("contract_type_poker_hh_sharing");
            this.Property(p => p.Active).HasColumnName("active");
            this.Property(p => p.Price).HasColumnName("price");
            this.Property(p => p.PaymentConfirmed).HasColumnName("payment_confirmed");
            this.Property(p => p.PaymentConfirmedDate).HasColumnName("payment_confirmed_date");
            // The payment_details column holds at most 256 characters.
            this.Property(p => p.PaymentDetails).HasColumnName("payment_details").HasMaxLength(256);
            this.Property(p => p.AutoProlongation).HasColumnName("auto_prolongation");
        }
    }
}
