/*
 * Adds a settable double RealValue to the chart point contract.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public interface IRealValueChartPoint : IChartPoint
    {
        double RealValue { get; set; }
    }
}
