/*
 * Typed repository for TournamentMultipliersSetup entities; adds no members to IRepository.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITournamentMultipliersSetupRepository : IRepository<TournamentMultipliersSetup>
    {
    }
}
