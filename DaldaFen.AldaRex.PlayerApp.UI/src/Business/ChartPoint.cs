/*
 * Mutable pair of double values implementing IChartPoint, with no logic.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public class ChartPoint : IChartPoint
    {
        public double ArgMember { get; set; }

        public double ValueMember { get; set; }
    }
}
