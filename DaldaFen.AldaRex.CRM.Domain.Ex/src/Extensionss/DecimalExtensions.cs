/*
 * Truncates toward zero at a given scale by rounding, then undoing any rounding away from zero.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Extensionss
{
    public static class DecimalExtensions
    {
        public static decimal CustomTruncate(this decimal d, byte decimals)
        {
            decimal r = Math.Round(d, decimals);

            if (d > 0 && r > d)
            {
                // One unit at that scale; 1.239 at 2 places rounds to 1.24, so 1.24 − 0.01 = 1.23.
                return r - new decimal(1, 0, 0, false, decimals);
            }
            else if (d < 0 && r < d)
            {
                return r + new decimal(1, 0, 0, false, decimals);
            }

            return r;
        }
    }
}
