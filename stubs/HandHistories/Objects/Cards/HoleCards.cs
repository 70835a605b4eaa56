// Stand-in for the hand-history library's HoleCards (HandHistories.Objects.Cards).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace HandHistories.Objects.Cards
{
    /// <summary>A player's hole cards; empty when they were never seen.</summary>
    public class HoleCards : IEnumerable<Card>
    {
        private readonly List<Card> _cards;

        private HoleCards(string playerName, List<Card> cards)
        {
            PlayerName = playerName;
            _cards = cards;
        }

        public string PlayerName { get; }

        public static HoleCards NoHolecards()
        {
            return new HoleCards(null, new List<Card>());
        }

        public static HoleCards FromCards(string playerName, string cards)
        {
            return new HoleCards(playerName, Card.ParseCards(cards));
        }

        public IEnumerator<Card> GetEnumerator()
        {
            return _cards.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.Concat(_cards.Select(x => x.CardStringValue));
        }
    }
}
