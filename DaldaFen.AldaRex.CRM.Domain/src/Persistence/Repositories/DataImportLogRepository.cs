/*
 * Decides whether an import looks already logged by matching file length and screen name against
 * DataImportLogs, searching either a time window or the most recent records.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class DataImportLogRepository : Repository<DataImportLog>, IDataImportLogRepository
    {
        public DataImportLogRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public bool IsDuplicate(long fileLength, string screenName, DateTime fromDate)
        {
            // Only log rows dated at or after fromDate are searched, and a match needs both the
            // same length and the same screen name.
            var query = this.SchoolDBContext.DataImportLogs.Where(x => x.DateTime >= fromDate);
            var isDuplicate = query.Any(x =>
                x.FileLength == fileLength &&
                x.ScreenName == screenName
            );
            return isDuplicate;
        }

        public bool IsDuplicate(long fileLength, string screenName, int lastRecordsCount)
        {
            // Takes the lastRecordsCount rows with the highest Id, so a count of 50 searches only
            // the 50 newest entries.
            var query = this.SchoolDBContext.DataImportLogs.OrderByDescending(x => x.Id).Take(lastRecordsCount);
            if (!string.IsNullOrEmpty(screenName))
            {
                return query.Any(x => x.FileLength == fileLength && x.ScreenName == screenName);

            }
            // When screenName is null or empty, the check falls back to file length alone.
            return query.Any(x => x.FileLength == fileLength);
        }
    }
}
