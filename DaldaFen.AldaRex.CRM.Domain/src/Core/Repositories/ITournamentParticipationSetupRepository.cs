/*
 * Extends the generic repository for tournament participation setups with a query by two nullable
 * ids.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITournamentParticipationSetupRepository: IRepository<TournamentParticipationSetup>
    {
        /// <summary>
        /// The tracking flag is named loadAsNotTracking here, not asNotTracking.
        /// </summary>
        List<TournamentParticipationSetup> GetSetups(int? contractTournDescriptionId, int? multipliersSetupId, bool loadAsNotTracking = false);
    }
}
