using System.Windows;
using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    /// <summary>
    /// Export button of one grid; the hand history export shows only while there are hands.
    /// </summary>
    public class HandHistoryExportViewModel
    {
        public static HandHistoryExportViewModel Create(HandHistoryExportSource source)
            => ViewModelSource.Create(() => new HandHistoryExportViewModel(source));

        protected HandHistoryExportViewModel(HandHistoryExportSource source)
        {
            Source = source;
            ExportHandHistoryVisiblity = Visibility.Collapsed;
        }

        public virtual HandHistoryExportSource Source { get; protected set; }

        public virtual Visibility ExportHandHistoryVisiblity { get; set; }
    }
}
