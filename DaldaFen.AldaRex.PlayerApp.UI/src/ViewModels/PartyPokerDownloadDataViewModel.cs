/*
 * Default PartyPoker download dialog. It sets the download texts and wires a
 * DatesRangeEditorViewModel so that each range the editor reports is copied into DateRange.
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
	public class PartyPokerDownloadDataViewModel : PartyPokerDownloadDataBaseViewModel
	{
		protected PartyPokerDownloadDataViewModel()
		{
			DatesRangeEditorViewModel = DatesRangeEditorViewModel.Create(false, true, false);
			// The handler is subscribed before InitData and RaiseDatesRangeChangedEvent. That way
			// the initial range passes through it, and DateRange is set before the dialog is
			// shown.
			DatesRangeEditorViewModel.DatesRangeChangedEvent += OnControlDatesRangeChanged;
			DatesRangeEditorViewModel.InitData();
			DatesRangeEditorViewModel.RaiseDatesRangeChangedEvent();
			WindowHeader = "To verify hand history type login and password"
								+ Environment.NewLine +
							"from PartyPoker account";
			DownloadButtonContent = "Download";
			PeriodTitle = "Choose period";
		}

        public static PartyPokerDownloadDataViewModel Create()
        {
            return ViewModelSource.Create(() => new PartyPokerDownloadDataViewModel());
        }
        
        private void OnControlDatesRangeChanged(object sender, DatesRangeChangedArgs e)
		{
			// Builds a new DatesRange from the event's begin and end dates.
			DateRange = new DatesRange(e.DatesRange.BeginDate, e.DatesRange.EndDate);
		}
	}
}
