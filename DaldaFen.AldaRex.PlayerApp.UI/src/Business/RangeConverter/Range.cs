/*
 * Holds a 13 by 13 grid of Pocket cells, built once in the constructor, and lets callers set the
 * weight of a single hand found anywhere in that grid.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.RangeConverter
{
    public class Range
    {
        public Range()
        {
            Pockets = new Pocket[13, 13];

            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 13; j++)
                {
                    // Diagonal cells are PP, cells with j > i are Same and cells with i > j are
                    // Other; for example [2,5] is Same and [5,2] is Other, and both take their
                    // label from rank i then rank j.
                    PocketSuit s = PocketSuit.PP;

                    if (i > j)
                    {
                        s = PocketSuit.Other;
                    }
                    else if (j > i)
                    {
                        s = PocketSuit.Same;
                    }

                    Pockets[i, j] = new Pocket(i, j, s);
                }
            }
        }

        public Pocket[,] Pockets { get; }

        /// <summary>
        /// Scans every cell row by row and updates only the first hand that matches, also enabling
        /// it; if no hand matches, nothing changes and no error is raised.
        /// </summary>
        public void UpdateHandWeight(Hand hand, decimal weight)
        {
            var arrayPocket = Pockets;
            int upper1 = arrayPocket.GetUpperBound(0);
            int upper2 = arrayPocket.GetUpperBound(1);

            for (int i = arrayPocket.GetLowerBound(0); i <= upper1; ++i)
            {
                for (int j = arrayPocket.GetLowerBound(1); j <= upper2; ++j)
                {
                    foreach (var h in arrayPocket[i, j].Hands)
                    {
                        if (h.Equals(hand, false))
                        {
                            h.Weight = weight;
                            h.IsEnabled = true;
                            return;
                        }
                    }
                }
            }
        }
    }
}
