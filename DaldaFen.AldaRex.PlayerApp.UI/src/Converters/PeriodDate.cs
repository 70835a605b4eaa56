/*
 * Picks either the begin date or the end date of a period, valued 0 and 1.
 */
using System.Windows;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels;

namespace DaldaFen.AldaRex.PlayerApp.UI.Converters
{
    public enum PeriodDate
    {
        BeginDate,
        EndDate
    }
}
