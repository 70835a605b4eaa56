/*
 * Wraps a list of stream log entries; the list starts null.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class StreamLogListDTO
    {
        public List<StreamLogDTO> Logs { get; set; }

        public StreamLogListDTO() { }
    }
}
