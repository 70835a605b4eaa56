/*
 * Checks an import for duplicates by file length and screen name, plus either a from date or a
 * last-records count.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IDataImportLogRepository : IRepository<DataImportLog>
    {
        bool IsDuplicate(long fileLength, string screenName, System.DateTime fromDate);

        bool IsDuplicate(long fileLength, string screenName, int lastRecordsCount);

    }
}
