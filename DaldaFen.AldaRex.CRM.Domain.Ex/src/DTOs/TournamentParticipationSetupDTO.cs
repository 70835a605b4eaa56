/*
 * Pairs a contract tournament description with a multiplier setup and its chosen participation
 * multipliers; this type and ContractTournDescriptionDTO refer to each other.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class TournamentParticipationSetupDTO
    {
        public int Id { get; set; }

        public ContractTournDescriptionDTO ContractDescription { get; set; }

        public MultipliersParticipationListDTO ParticipationList { get; set; }

        public TournamentMultipliersSetupDTO MultipliersSetup { get; set; }

        public TournamentParticipationSetupDTO() { }
    }
}
