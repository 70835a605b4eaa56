/*
 * Exposes two shared NLog loggers, fetched once by name when the nested class is first used, so
 * every caller writes through the same two instances.
 */
using NLog;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public static class AppGlobal
    {
        public static class Loggers
        {
            private static NLog.Logger _baseLogger = LogManager.GetLogger("baseLogger");
            private static NLog.Logger _infoLogger = LogManager.GetLogger("infoLogger");

            public static NLog.Logger BaseLogger => _baseLogger;

            public static NLog.Logger InfoLogger => _infoLogger;
        }
    }
}
