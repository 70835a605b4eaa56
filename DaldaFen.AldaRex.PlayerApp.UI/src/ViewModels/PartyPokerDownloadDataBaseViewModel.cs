/*
 * Shared view model for the PartyPoker credential dialogs. It holds the login, the date range and
 * the texts the dialog shows, and closes the dialog on Download or Cancel. Download closes first
 * and then invokes DownloadClicked, so a subscriber reads Username, Password and DateRange after
 * the window has closed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    [POCOViewModel]
	public class PartyPokerDownloadDataBaseViewModel
    {
        /// <summary>
        /// A plain delegate field, not an event. When it is null, Download only closes the dialog.
        /// </summary>
        public Action DownloadClicked;

        protected PartyPokerDownloadDataBaseViewModel()
        {
        }

        public static PartyPokerDownloadDataBaseViewModel Create()
        {
            return ViewModelSource.Create(() => new PartyPokerDownloadDataBaseViewModel());
        }

        public virtual DatesRangeEditorViewModel DatesRangeEditorViewModel { get; set; }
        public virtual DatesRange DateRange { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public virtual string DownloadButtonContent { get; set; }
        public virtual string WindowHeader { get; set; } 
        public virtual string PeriodTitle { get; set; }

        /// <summary>
        /// In a POCO proxy this getter is replaced by one that returns the service registered in
        /// the view. Outside a proxy it stays null, and closing does nothing.
        /// </summary>
        public virtual ICurrentDialogService CurrentDialogService { get { return null; } }

        public void Download()
        {
            CloseCurrentDialog();
            DownloadClicked?.Invoke();
        }

        public void Cancel()
        {
            CloseCurrentDialog();
        }

        /// <summary>
        /// The cast throws if the supplied service does not also implement ICurrentWindowService. A
        /// null service skips Close.
        /// </summary>
        private void CloseCurrentDialog()
        {
            ((ICurrentWindowService)CurrentDialogService)?.Close();
        }
    }
}
