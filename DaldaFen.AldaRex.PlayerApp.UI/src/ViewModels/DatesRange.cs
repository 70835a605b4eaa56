/*
 * Immutable pair of begin and end dates; the constructor does not check their order.
 */
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class DatesRange
    {
        public DatesRange(DateTime beginDate, DateTime endDate)
        {
            BeginDate = beginDate;
            EndDate = endDate;
        }

        public DateTime BeginDate { get; }
        public DateTime EndDate { get; }
    }
}
