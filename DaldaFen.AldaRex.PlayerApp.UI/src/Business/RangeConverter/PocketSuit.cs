/*
 * Three pocket suit kinds, numbered 0 to 2 in declared order.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public enum PocketSuit
    {
        PP,
        Same,
        Other
    }
}
