/*
 * Dialog for verifying the previous PartyPoker pool. DateRange is computed from today's date and
 * shown in the editor with its toggle button hidden, and the texts read Verify and Pool period.
 * This class never subscribes to the editor's change event, so DateRange stays the computed range.
 */
using System;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    [POCOViewModel]
	public class PartyPokerVerifyPreviousPoolViewModel : PartyPokerDownloadDataBaseViewModel
    {
        protected PartyPokerVerifyPreviousPoolViewModel()
        {
            DateRange = GetDatesForPreviousPool();
            DatesRangeEditorViewModel = DatesRangeEditorViewModel.Create(false, true, false);
            DatesRangeEditorViewModel.InitData(DateRange);
            WindowHeader = "To verify previous pool type login and password"
                                + Environment.NewLine + 
                            "from PartyPoker account";
            DownloadButtonContent = "Verify";
            PeriodTitle = "Pool period";           
            DatesRangeEditorViewModel.HideToggleButton();
        }

        public static PartyPokerVerifyPreviousPoolViewModel Create()
        {
            return ViewModelSource.Create(() => new PartyPokerVerifyPreviousPoolViewModel());
        }

        /// <summary>
        /// A pool runs from the 26th of one month to the 25th of the next. After the 25th, the pool
        /// ending this month counts as the previous one; otherwise it is the pool that ended last
        /// month. On March 27 this gives Feb 26 to Mar 25. On March 10 it gives Jan 26 to Feb 25.
        /// </summary>
        private DatesRange GetDatesForPreviousPool()
        {
            DateTime poolStartDate;
            DateTime poolEndDate;

            if (DateTime.Today.Day > 25)
            {
                poolStartDate = GetPoolPeriodBeginDateForMonthMinus(1);
                poolEndDate = GetPoolPeriodEndDateForMonthMinus(0);
            }
            else
            {
                poolStartDate = GetPoolPeriodBeginDateForMonthMinus(2);
                poolEndDate = GetPoolPeriodEndDateForMonthMinus(1);
            }
        
            return new DatesRange(poolStartDate, poolEndDate);          
        }

        private DateTime GetPoolPeriodBeginDateForMonthMinus(int numberOfMonthsToSubstract)
        {
            // Days 25 and 26 exist in every month, so this constructor never throws. AddMonths
            // crosses year boundaries: January minus 2 gives November 26 of the year before.
            var presentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 26);
            return presentDate.AddMonths(-numberOfMonthsToSubstract);
        }

        private DateTime GetPoolPeriodEndDateForMonthMinus(int numberOfMonthsToSubstract)
        {
            var presentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 25);
            return presentDate.AddMonths(-numberOfMonthsToSubstract);
        }
    }
}
