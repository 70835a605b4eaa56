/*
 * Restores the main window from the notification-area icon by showing it, setting it back to
 * normal state and activating it; it does nothing when there is no main window.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm;
using System.Windows;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels {
    [POCOViewModel]
    public class NotifyIconViewModel {
        public void ShowWindow() {
            if(Application.Current.MainWindow == null) { return; }
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Application.Current.MainWindow.Activate();
        }
    }
}
