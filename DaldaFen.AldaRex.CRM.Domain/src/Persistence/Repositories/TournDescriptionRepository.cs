/*
 * Reads TournamentDescription rows. They come back either as entities, optionally filtered by
 * poker room and eager-loaded with their MultipliersSetups, or as bare ids for one room.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TournDescriptionRepository : Repository<TournamentDescription>, ITournDescriptionRepository
    {
        public TournDescriptionRepository(SchoolDBContext context)
            : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public List<TournamentDescription> GetTournamentDescriptions(PokerRoomEnum? pokerRoom, bool asNotTracking = false, bool fetchNestedObjects = false)
        {
            IQueryable<TournamentDescription> query = SchoolDBContext.TournamentDescriptions;

            query = asNotTracking ? query.AsNoTracking() : query;

            // A null pokerRoom leaves the query unfiltered, so descriptions for every room come
            // back. The steps only compose the query; it runs once, in the database, at ToList.
            query = pokerRoom.HasValue ? query.Where(x => x.PokerRoom == pokerRoom.Value) : query;

            if (fetchNestedObjects)
            {
                query = query.Include(t => t.MultipliersSetups);
            }

            return query.ToList();
        }

        public List<int> GetIdsByRoom(PokerRoomEnum room)
        {
            // Projecting to Id fetches only the key column and materializes no entities.
            var ids = SchoolDBContext.TournamentDescriptions.Where(x => x.PokerRoom == room).Select(x => x.Id).ToList();
            return ids;
        }
    }
}
