/*
 * Reads AuditDateRange rows from the shared context, either for one screen name or for every
 * screen name of one player, and runs each query at once into a list.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class AuditDateRangeRepository : Repository<AuditDateRange>, IAuditDateRangeRepository
    {
        public AuditDateRangeRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<AuditDateRange> GetScreenNameRanges(int screenId)
        {
            return SchoolDBContext.AuditDateRanges.Where(x => x.ScreenNameId == screenId).ToList();
        }

        public IEnumerable<AuditDateRange> GetPlayerRanges(int playerId)
        {
            // The player's screen name ids are loaded first, so the next query can filter ranges
            // by that id list and include each range's ScreenName.
            var screenNames = SchoolDBContext.ScreenNames.Where(x => x.PlayerId == playerId).Select(x => x.Id).ToList();
            return SchoolDBContext.AuditDateRanges.Include(x => x.ScreenName).Where(x => screenNames.Contains(x.ScreenNameId)).ToList();
        }
    }

}
