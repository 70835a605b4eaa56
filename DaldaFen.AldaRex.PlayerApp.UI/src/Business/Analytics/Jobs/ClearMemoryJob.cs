using System;
using System.Runtime;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Analytics.Jobs
{
    /// <summary>
    /// Gives the memory of released session and hand history data back to the system.
    /// </summary>
    public static class ClearMemoryJob
    {
        /// <summary>
        /// Runs when forced or when either clear-memory setting is on (a missing hand history
        /// setting counts as on, as in the settings view).
        /// </summary>
        public static Task ClearMemory(bool force)
        {
            return Task.Run(() =>
            {
                if (!force && AppSettings.Instance.ClearMemorySession != true && AppSettings.Instance.ClearMemoryHandHistory == false)
                    return;

                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            });
        }
    }
}
