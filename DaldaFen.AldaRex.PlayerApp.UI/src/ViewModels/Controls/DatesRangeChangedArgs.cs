/*
 * Event payload that wraps the begin and end dates in a single DatesRange for subscribers.
 */
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class DatesRangeChangedArgs : EventArgs
    {
        public DatesRange DatesRange { get; }

        public DatesRangeChangedArgs(DateTime beginDate, DateTime endDate)
        {
            DatesRange = new DatesRange(beginDate, endDate);
        }
    }
}
