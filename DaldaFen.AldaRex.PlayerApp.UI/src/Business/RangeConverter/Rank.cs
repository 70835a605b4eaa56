/*
 * Thirteen card ranks, ace at 0 down to two at 12, so a lower value means a higher rank.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public enum RANK
    {
        RankAce = 0,
        RankKing,
        RankQueen,
        RankJack,
        RankTen,
        Rank9,
        Rank8,
        Rank7,
        Rank6,
        Rank5,
        Rank4,
        Rank3,
        Rank2
    }
}
