/*
 * Hand histories can be imported from a file or from a link.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public enum ImportHandHistorySource
    {
        File,
        Link
    }
}
