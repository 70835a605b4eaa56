/*
 * Four card suits with implicit values 0 to 3 in declared order.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    //  Suit
    public enum SUIT
    {
        Hearts,
        Clubs,
        Diamonds,
        Spades
    }
}
