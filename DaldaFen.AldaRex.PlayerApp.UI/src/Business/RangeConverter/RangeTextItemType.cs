/*
 * Twelve range text item kinds, grouped by name into plus, range, simple and hand forms, each
 * split into pair, same-suit and other-suit variants.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public enum RangeTextItemType
    {
        PocketPlusPair,
        PocketPlusSameSuit,
        PocketPlusOtherSuit,
        PocketRangePair,
        PocketRangeSameSuit,
        PocketSuitRangeOther,
        PocketSimplePair,
        PocketSimpleSameSuit,
        PocketSimpleOtherSuit,
        HandPair,
        HandSameSuit,
        HandOtherSuit
    }
}
