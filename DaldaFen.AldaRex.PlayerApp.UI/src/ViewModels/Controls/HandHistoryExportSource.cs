/*
 * Two export sources: the tournament grid or the hand grid.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public enum HandHistoryExportSource
    {
        TournamentGrid,
        HandGrid
    }
}
