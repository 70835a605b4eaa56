/*
 * Lists stream log types and levels; both lists start empty rather than null, so callers can add
 * to or enumerate them at once.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class CanSendStreamLogsDTO
    {
        public List<StreamLogType> LogTypes { get; set; } = new List<StreamLogType>();
        public List<StreamLogLevel> LogLevels { get; set; } = new List<StreamLogLevel>();

        public CanSendStreamLogsDTO() { }
    }
}
