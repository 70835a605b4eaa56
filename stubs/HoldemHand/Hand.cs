// Stand-in for the HoldemHand evaluator library (HoldemHand.Hand): card masks, a 7-card evaluator and exact all-in equity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace HoldemHand
{
    /// <summary>
    /// Cards are bits of a 52-bit mask: bit = suit * 13 + rank, suits c d h s, ranks 2..A.
    /// Equity enumerates every remaining board exactly; ties split the pot.
    /// </summary>
    public static class Hand
    {
        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";

        /// <summary>Reads cards such as "AhKs", "Ah Kd 2c " or "" (no cards, mask 0).</summary>
        public static ulong ParseHand(string hand)
        {
            var text = (hand ?? string.Empty).Replace(" ", string.Empty);
            ulong mask = 0;
            for (int i = 0; i + 1 < text.Length; i += 2)
            {
                int rank = Ranks.IndexOf(char.ToUpperInvariant(text[i]));
                int suit = Suits.IndexOf(char.ToLowerInvariant(text[i + 1]));
                if (rank < 0 || suit < 0)
                {
                    throw new ArgumentException($"Not a card: '{text.Substring(i, 2)}' in '{hand}'.");
                }

                mask |= 1UL << (suit * 13 + rank);
            }

            if (text.Length % 2 != 0)
            {
                throw new ArgumentException($"Not a card list: '{hand}'.");
            }

            return mask;
        }

        /// <summary>The cards of a mask separated by spaces, e.g. "2c Ah Kd".</summary>
        public static string MaskToString(ulong mask)
        {
            var cards = new List<string>();
            for (int bit = 0; bit < 52; bit++)
            {
                if ((mask & (1UL << bit)) != 0)
                {
                    cards.Add(Ranks[bit % 13].ToString() + Suits[bit / 13]);
                }
            }

            return string.Join(" ", cards);
        }

        /// <summary>All-in equity (0..1) of pocket1 against pocket2.</summary>
        public static double Equity2(ulong pocket1, ulong pocket2, ulong board, ulong dead)
        {
            return Equity(new[] { pocket1, pocket2 }, board, dead)[0];
        }

        /// <summary>All-in equity (0..1) of each of three hands.</summary>
        public static double[] Equity3(ulong pocket1, ulong pocket2, ulong pocket3, ulong board, ulong dead)
        {
            return Equity(new[] { pocket1, pocket2, pocket3 }, board, dead);
        }

        private static double[] Equity(ulong[] pockets, ulong board, ulong dead)
        {
            ulong used = board | dead | pockets.Aggregate(0UL, (a, p) => a | p);
            var deck = Enumerable.Range(0, 52).Select(b => 1UL << b).Where(c => (used & c) == 0).ToArray();
            int need = 5 - BitOperations.PopCount(board);
            var shares = new double[pockets.Length];
            var ranks = new int[pockets.Length];
            long boards = 0;

            void Deal(int from, int left, ulong cards)
            {
                if (left == 0)
                {
                    int best = -1, winners = 0;
                    for (int i = 0; i < pockets.Length; i++)
                    {
                        ranks[i] = Evaluate(pockets[i] | cards);
                        if (ranks[i] > best) { best = ranks[i]; winners = 1; }
                        else if (ranks[i] == best) { winners++; }
                    }

                    for (int i = 0; i < pockets.Length; i++)
                    {
                        if (ranks[i] == best) shares[i] += 1.0 / winners;
                    }

                    boards++;
                    return;
                }

                for (int i = from; i <= deck.Length - left; i++)
                {
                    Deal(i + 1, left - 1, cards | deck[i]);
                }
            }

            Deal(0, need, board);
            return shares.Select(s => s / boards).ToArray();
        }

        /// <summary>
        /// Value of the best five of up to seven cards; a higher value wins. Category in bits
        /// 26+, then the deciding ranks as 13-bit rank masks.
        /// </summary>
        private static int Evaluate(ulong cards)
        {
            uint c = (uint)cards & 0x1FFF, d = (uint)(cards >> 13) & 0x1FFF, h = (uint)(cards >> 26) & 0x1FFF, s = (uint)(cards >> 39) & 0x1FFF;
            uint all = c | d | h | s;
            uint flush = BitOperations.PopCount(c) >= 5 ? c : BitOperations.PopCount(d) >= 5 ? d : BitOperations.PopCount(h) >= 5 ? h : BitOperations.PopCount(s) >= 5 ? s : 0;
            if (flush != 0)
            {
                uint straightFlush = StraightTop(flush);
                return straightFlush != 0 ? Value(8, straightFlush, 0) : Value(5, Top(flush, 5), 0);
            }

            uint quads = c & d & h & s;
            uint trips = (c & d & h) | (c & d & s) | (c & h & s) | (d & h & s);
            uint pairs = (c & d) | (c & h) | (c & s) | (d & h) | (d & s) | (h & s);
            if (quads != 0)
            {
                return Value(7, quads, Top(all & ~quads, 1));
            }

            if (trips != 0)
            {
                uint trip = Top(trips, 1);
                if ((pairs & ~trip) != 0)
                {
                    return Value(6, trip, Top(pairs & ~trip, 1));
                }
            }

            uint straight = StraightTop(all);
            if (straight != 0)
            {
                return Value(4, straight, 0);
            }

            if (trips != 0)
            {
                uint trip = Top(trips, 1);
                return Value(3, trip, Top(all & ~trip, 2));
            }

            if (BitOperations.PopCount(pairs) >= 2)
            {
                uint twoPair = Top(pairs, 2);
                return Value(2, twoPair, Top(all & ~twoPair, 1));
            }

            if (pairs != 0)
            {
                return Value(1, pairs, Top(all & ~pairs, 3));
            }

            return Value(0, Top(all, 5), 0);
        }

        private static int Value(int category, uint first, uint second)
        {
            return (category << 26) | ((int)first << 13) | (int)second;
        }

        /// <summary>The highest n ranks of a rank mask.</summary>
        private static uint Top(uint ranks, int n)
        {
            while (BitOperations.PopCount(ranks) > n)
            {
                ranks &= ranks - 1;
            }

            return ranks;
        }

        /// <summary>The top rank of the best straight as a rank bit (the five for A-2-3-4-5), or 0.</summary>
        private static uint StraightTop(uint ranks)
        {
            for (int top = 12; top >= 4; top--)
            {
                uint run = 0x1Fu << (top - 4);
                if ((ranks & run) == run) return 1u << top;
            }

            const uint wheel = 0x100F;
            return (ranks & wheel) == wheel ? 1u << 3 : 0;
        }
    }
}
