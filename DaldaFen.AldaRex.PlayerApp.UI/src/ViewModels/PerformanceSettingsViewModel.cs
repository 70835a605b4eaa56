/*
 * Settings panel for memory clearing. It loads two flags from AppSettings, writes each one back
 * and saves whenever it changes, and offers an immediate clear.
 */
using System.Threading.Tasks;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Analytics.Jobs;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class PerformanceSettingsViewModel
    {
        public static PerformanceSettingsViewModel Create()
        {
            return ViewModelSource.Create(() => new PerformanceSettingsViewModel());
        }

        protected PerformanceSettingsViewModel()
        {
            // An unset ClearMemorySession starts as false, while an unset ClearMemoryHandHistory
            // starts as true.
            ClearMemorySession = AppSettings.Instance.ClearMemorySession.GetValueOrDefault();
            ClearMemoryHandHistory = AppSettings.Instance.ClearMemoryHandHistory ?? true;
        }

        public virtual bool ClearMemorySession { get; set; }

        public virtual bool ClearMemoryHandHistory { get; set; }

        /// <summary>
        /// Awaits the job, so a bound async command finishes only after the clear is done.
        /// </summary>
        public async Task ClearMemoryNow()
        {
            await ClearMemoryJob.ClearMemory(true);
        }

        /// <summary>
        /// The POCO proxy calls this after the property changes. Each change saves all of
        /// AppSettings.
        /// </summary>
        protected void OnClearMemorySessionChanged()
        {
            AppSettings.Instance.ClearMemorySession = ClearMemorySession;
            AppSettings.Save();
        }

        protected void OnClearMemoryHandHistoryChanged()
        {
            AppSettings.Instance.ClearMemoryHandHistory = ClearMemoryHandHistory;
            AppSettings.Save();
        }
    }
}
