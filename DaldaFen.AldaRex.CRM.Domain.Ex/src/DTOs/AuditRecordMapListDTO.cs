/*
 * Groups the audit records of one screen name with the FromDate and ToDate range they belong to.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class AuditRecordMapListDTO
    {
        public ScreenNameDTO ScreenName { get; set; }

        public List<AuditRecordMapDTO> Records { get; set; }

        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }
    }
}
