/*
 * Maps poker insurance contracts to the contract_type_poker_insurance table; every property keeps
 * Entity Framework's default column name.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PokerInsuranceContractConfiguration : EntityTypeConfiguration<PokerInsuranceContract>
    {
        public PokerInsuranceContractConfiguration()
        {
            this.ToTable("contract_type_poker_insurance");
        }
    }
}
