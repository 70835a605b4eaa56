/*
 * Maps poker student contracts to the contract_type_poker_student table and gives 25 level
 * properties snake_case columns. The properties form five levels, L1 to L5. Each level has an
 * IsBase flag, a Value and its own Rollback, plus one cross-level rollback column for every higher
 * level.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PokerStudentContractConfiguration : EntityTypeConfiguration<PokerStudentContract>
    {
        public PokerStudentContractConfiguration()
        {
            this.ToTable("contract_type_poker_student");
            // Cross-level column names drop the word To, so L1ToL3Rollback maps to l1_l3_rollback.
            // Level 1 has four such columns (toward levels 2 to 5), level 2 has three, level 3 two
            // and level 4 one, which makes 10 in all.
            this.Property(p => p.L1IsBase).HasColumnName("l1_is_base");
            this.Property(p => p.L1Value).HasColumnName("l1_value");
            this.Property(p => p.L1Rollback).HasColumnName("l1_rollback");
            this.Property(p => p.L1ToL2Rollback).HasColumnName("l1_l2_rollback");
            this.Property(p => p.L1ToL3Rollback).HasColumnName("l1_l3_rollback");
            this.Property(p => p.L1ToL4Rollback).HasColumnName("l1_l4_rollback");
            this.Property(p => p.L1ToL5Rollback).HasColumnName("l1_l5_rollback");
            this.Property(p => p.L2IsBase).HasColumnName("l2_is_base");
            this.Property(p => p.L2Value).HasColumnName("l2_value");
            this.Property(p => p.L2Rollback).HasColumnName("l2_rollback");
            this.Property(p => p.L2ToL3Rollback).HasColumnName("l2_l3_rollback");
            this.Property(p => p.L2ToL4Rollback).HasColumnName("l2_l4_rollback");
            this.Property(p => p.L2ToL5Rollback).HasColumnName("l2_l5_rollback");
            this.Property(p => p.L3IsBase).HasColumnName("l3_is_base");
            this.Property(p => p.L3Value).HasColumnName("l3_value");
            this.Property(p => p.L3Rollback).HasColumnName("l3_rollback");
            this.Property(p => p.L3ToL4Rollback).HasColumnName("l3_l4_rollback");
            this.Property(p => p.L3ToL5Rollback).HasColumnName("l3_l5_rollback");
            this.Property(p => p.L4IsBase).HasColumnName("l4_is_base");
            this.Property(p => p.L4Value).HasColumnName("l4_value");
            this.Property(p => p.L4Rollback).HasColumnName("l4_rollback");
            this.Property(p => p.L4ToL5Rollback).HasColumnName("l4_l5_rollback");
            // Level 5 is the highest level, so it has only its three base columns and no
            // cross-level rollback.
            this.Property(p => p.L5IsBase).HasColumnName("l5_is_base");
            this.Property(p => p.L5Value).HasColumnName("l5_value");
            this.Property(p => p.L5Rollback).HasColumnName("l5_rollback");
        }
    }
}
