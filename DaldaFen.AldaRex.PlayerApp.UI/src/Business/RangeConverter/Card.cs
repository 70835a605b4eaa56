/*
 * Immutable playing card whose display text is built once from its rank and suit through RHelper.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public class Card
    {
        public Card(RANK rank, SUIT suit)
        {
            Rank = rank;
            Suit = suit;
            Text = RHelper.GetRankText(Rank) + RHelper.GetSuitText(Suit);
        }

        public RANK Rank { get; }
        public SUIT Suit { get; } 

        public string Text { get; }

        /// <summary>
        /// This is an overload, not an override, so collections and == still compare references.
        /// </summary>
        public bool Equals(Card card)
        {
            return Rank == card.Rank && Suit == card.Suit;
        }
    }
}
