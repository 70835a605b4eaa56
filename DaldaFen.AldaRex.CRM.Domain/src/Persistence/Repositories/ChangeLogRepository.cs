/*
 * Gives ChangeLog rows the base repository operations plus a lookup of the newest row recorded for
 * an entity id.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using       

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
    using System.Linq;

    #endregion

    public class ChangeLogRepository : Repository<ChangeLog>, IChangeLogRepository
    {
        public ChangeLogRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public ChangeLog GetLastLog(int entityId)
        {
            // Newest means highest Id; the match is on EntityId alone, so rows with different
            // EntityName values but the same id compete. Returns null when none exist.
            return SchoolDBContext.ChangeLogs.Where(x => x.EntityId == entityId).OrderByDescending(x => x.Id).FirstOrDefault();
        }
    }
}
