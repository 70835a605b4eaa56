// Stand-in for the hand-history library's BoardCards (HandHistories.Objects.Cards).
using System.Collections.Generic;
using System.Linq;

namespace HandHistories.Objects.Cards
{
    /// <summary>The community cards in dealing order.</summary>
    public class BoardCards
    {
        private readonly List<Card> _cards;

        private BoardCards(List<Card> cards)
        {
            _cards = cards;
        }

        public static BoardCards FromCards(string cards)
        {
            return new BoardCards(Card.ParseCards(cards));
        }

        public int Count => _cards.Count;

        public Card this[int index] => _cards[index];

        /// <summary>The board as it stood on a street: none before the flop, then 3, 4 and 5 cards.</summary>
        public BoardCards GetBoardOnStreet(Street street)
        {
            int count = street == Street.Flop ? 3 : street == Street.Turn ? 4 : street >= Street.River ? 5 : 0;
            return new BoardCards(_cards.Take(count).ToList());
        }

        public override string ToString()
        {
            return string.Concat(_cards.Select(x => x.CardStringValue));
        }
    }
}
