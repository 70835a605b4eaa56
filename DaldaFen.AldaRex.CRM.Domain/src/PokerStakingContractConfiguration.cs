/*
 * Maps poker staking contracts to contract_type_poker_staking and names only the Rollback column;
 * all other properties keep Entity Framework's default names.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PokerStakingContractConfiguration : EntityTypeConfiguration<PokerStakingContract>
    {
        public PokerStakingContractConfiguration()
        {
            this.ToTable("contract_type_poker_staking");
            this.Property(p => p.Rollback).HasColumnName("rollback");
        }
    }
}
