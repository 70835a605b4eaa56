/*
 * Loads tournament participation setups, filtered by an optional contract description id and an
 * optional multipliers setup id.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TournamentParticipationSetupRepository : Repository<TournamentParticipationSetup>, ITournamentParticipationSetupRepository
    {
        public TournamentParticipationSetupRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public List<TournamentParticipationSetup> GetSetups(int? contractTournDescriptionId, int? multipliersSetupId, bool loadAsNotTracking = false)
        {
            IQueryable<TournamentParticipationSetup> query = SchoolDBContext.TournamentParticipationSetups;

            query = loadAsNotTracking ? query.AsNoTracking() : query;
            // A filter is added only when its argument has a value. With both null, every setup is
            // returned; with 3 and null, only rows with ContractDescriptionId 3 are kept, whatever
            // their multipliers setup. The query runs at ToList.
            query = contractTournDescriptionId.HasValue ? query.Where(x => x.ContractDescriptionId == contractTournDescriptionId.Value) : query;
            query = multipliersSetupId.HasValue ? query.Where(x => x.MultipliersSetupId == multipliersSetupId.Value) : query;
            
            return query.ToList();
        }
    }
}
