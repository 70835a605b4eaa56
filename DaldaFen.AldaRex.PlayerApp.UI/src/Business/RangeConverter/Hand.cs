/*
 * Models a two-card hand sorted by rank, with a text label, a weight and an enabled flag, and
 * compares hands regardless of card order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public class Hand
    {
        public Hand()
        {
            Cards = new List<Card>();
        }

        public Hand(params Card[] cards)
        {
            // Any count other than two throws.
            if (cards.Length != 2)
                throw new ArgumentException("cards");

            // Ascending rank order puts the lower card first in Text, so either input order gives
            // the same label.
            Cards = new List<Card>(cards.OrderBy(c=>c.Rank));
            var c0 = RHelper.GetRankText(Cards[0].Rank);
            var c1 = RHelper.GetRankText(Cards[1].Rank);

            var s0 = RHelper.GetSuitText(Cards[0].Suit);
            var s1 = RHelper.GetSuitText(Cards[1].Suit);
            Text = c0 + s0+ c1 + s1;
        }

        public string Text { get; set; }
        public List<Card> Cards{ get; }
        public decimal Weight { get; set; }
        public bool IsEnabled { get; set; }

        public bool Equals(Hand hand, bool compareWeights = false)
        {
            // Requires equal counts and every card of the other hand to be found here, so card
            // order does not matter.
            var equals = hand.Cards.Count== Cards.Count
                      && hand.Cards.All(c1 => Cards.Any(c2 => c2.Equals(c1)));

            // Weights must match exactly, and are checked only when requested.
            if(compareWeights)
                equals &= Weight == hand.Weight;

            return equals;
        }
    }
}
