/*
 * Holds the one shared DbCache, which is null until Initialize runs; each Initialize call builds a
 * new cache.
 */
namespace DaldaFen.AldaRex.CRM.Domain.DataCache
{
    public static class GlobalPoolContext
    {
        public static DbCache DbCache { get; private set; }

        public static void Initialize()
        {
            DbCache = new DbCache();
        }
    }
}
