/*
 * Maps PokerContract's poker-specific distance and tournament fields onto the
 * "contract_type_poker" table. The two tournament ids are nullable columns and may hold no value.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PokerContractConfiguration : EntityTypeConfiguration<PokerContract>
    {
        public PokerContractConfiguration()
        {
            ToTable("contract_type_poker");

            // total_distance and month_distance are declared without IsOptional, unlike the
            // tournament ids below.
            Property(p => p.TotalDistance).HasColumnName("total_distance");
            Property(p => p.MonthDistance).HasColumnName("month_distance");
            Property(p => p.FirstTournId).HasColumnName("first_tourn_id").IsOptional();
            Property(p => p.LastTournId).HasColumnName("last_tourn_id").IsOptional();
        }
    }
}
