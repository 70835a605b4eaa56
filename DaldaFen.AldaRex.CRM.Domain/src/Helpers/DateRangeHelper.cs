/*
 * Tests whether two date ranges overlap by checking full containment and a partial overlap on the
 * first range's right side, each in both argument orders. Both checks throw ArgumentException when
 * a range is empty or reversed. Ranges that only touch, such as [1,2] and [2,3], don't count as
 * overlapping.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Helpers
{
    public static class DateRangeHelper
    {
        public static bool DateRangeOverlap(DateTime dt1_begin, DateTime dt1_end, DateTime dt2_begin, DateTime dt2_end)
        {
            return DateRangesFullOverlap(dt1_begin, dt1_end, dt2_begin, dt2_end) ||
                DateRangesFullOverlap(dt2_begin, dt2_end, dt1_begin, dt1_end) ||
                DateRangesRightOverlap(dt1_begin, dt1_end, dt2_begin, dt2_end) ||
                DateRangesRightOverlap(dt2_begin, dt2_end, dt1_begin, dt1_end);
        }

        public static bool DateRangesFullOverlap(DateTime dt1_begin, DateTime dt1_end, DateTime dt2_begin, DateTime dt2_end)
        {
            if (dt1_begin >= dt1_end || dt2_begin >= dt2_end)
                throw new ArgumentException("Begin Date can't be equal to or greater then End Date.");

            return dt1_begin <= dt2_begin && dt1_end >= dt2_end;
        }

        public static bool DateRangesRightOverlap(DateTime dt1_begin, DateTime dt1_end, DateTime dt2_begin, DateTime dt2_end)
        {
            if (dt1_begin >= dt1_end || dt2_begin >= dt2_end)
                throw new ArgumentException("Begin Date can't be equal to or greater then End Date.");

            // True when the first range starts no later than the second and ends strictly inside
            // it, e.g. [1,5] and [3,8]. Equal ends are caught by the full-overlap check instead.
            return dt1_begin <= dt2_begin && dt1_end > dt2_begin && dt1_end < dt2_end;
        }
    }
}
