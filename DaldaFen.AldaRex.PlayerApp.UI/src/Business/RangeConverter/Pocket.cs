/*
 * Builds one cell of the hand grid from two rank indices and a suit kind, giving the cell a label
 * and the hands RHelper returns for it.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public class Pocket
    {
        public Pocket(int i, int j, PocketSuit s)
        {
            string text1 = RHelper.GetRankText((RANK)i);
            string text2 = RHelper.GetRankText((RANK)j);

            Text = text1 + text2;

            // Pairs keep the bare two-rank label, suited cells get an s suffix and the rest an o,
            // and each case asks RHelper for hands of its own kind.
            if (s == PocketSuit.PP)
            {
                Hands = RHelper.GetPocketHands(i, j, PocketSuit.PP);
                return;
            }

            if (s == PocketSuit.Same)
            {
                Text += "s";
                Hands = RHelper.GetPocketHands(i, j, PocketSuit.Same);
                return;
            }

            Text += "o";
            Hands = RHelper.GetPocketHands(i, j, PocketSuit.Other);
        }

        public string Text { get; }

        public List<Hand> Hands { get; }
    }
}
