/*
 * Immutable begin and end date pair set by the constructor; nothing checks their order.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.Common
{
    public class DatesRange
    {
        public DatesRange(DateTime beginDate, DateTime endDate)
        {
            BeginDate = beginDate;
            EndDate = endDate;
        }
        public DateTime BeginDate { get; }
        public DateTime EndDate { get; }
    }
}
