// Stand-in for the hand-history library's Card (HandHistories.Objects.Cards).
using System;

namespace HandHistories.Objects.Cards
{
    /// <summary>One card written rank then suit, e.g. "Ah" (rank 23456789TJQKA, suit cdhs).</summary>
    public class Card
    {
        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        public Card(string card)
        {
            if (card == null || card.Length != 2 || Ranks.IndexOf(char.ToUpperInvariant(card[0])) < 0 || Suits.IndexOf(char.ToLowerInvariant(card[1])) < 0)
            {
                throw new ArgumentException($"Not a card: '{card}'.");
            }

            CardStringValue = char.ToUpperInvariant(card[0]).ToString() + char.ToLowerInvariant(card[1]);
        }

        public string CardStringValue { get; }

        public override string ToString()
        {
            return CardStringValue;
        }

        /// <summary>Reads cards of two characters each, any case, spaces and commas skipped.</summary>
        internal static System.Collections.Generic.List<Card> ParseCards(string cards)
        {
            var text = (cards ?? string.Empty).Replace(" ", string.Empty).Replace(",", string.Empty);
            if (text.Length % 2 != 0)
            {
                throw new ArgumentException($"Not a card list: '{cards}'.");
            }

            var result = new System.Collections.Generic.List<Card>();
            for (int i = 0; i < text.Length; i += 2)
            {
                result.Add(new Card(text.Substring(i, 2)));
            }

            return result;
        }
    }
}
