/*
 * Two calculator kinds, Default and Contract, valued 0 and 1.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public enum HyperEvCalculatorType
    {
        Default,
        Contract
    }
}
