/*
 * Contract for a chart point with a settable double argument and value.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public interface IChartPoint
    {
        double ArgMember { get; set; }
        double ValueMember { get; set; }
    }
}
