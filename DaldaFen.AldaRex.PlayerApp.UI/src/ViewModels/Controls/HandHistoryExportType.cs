/*
 * Two export kinds, HandHistory and Grid, valued 0 and 1.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public enum HandHistoryExportType
    {
        HandHistory,
        Grid
    }
}
