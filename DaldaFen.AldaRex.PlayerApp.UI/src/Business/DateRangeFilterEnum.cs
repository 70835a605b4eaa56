/*
 * Two date-range filter choices, each with a Display label.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public enum DateRangeFilterEnum
    {
        [Display(Name = "All Data")]
        AllAvaliableData = 0,

        [Display(Name = "Custom")]
        CustomPeriod = 1,
    }
}
