/*
 * Two rounding modes, Step and Smart, valued 0 and 1.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public enum RoundMode
    {
        Step,
        Smart
    }
}
