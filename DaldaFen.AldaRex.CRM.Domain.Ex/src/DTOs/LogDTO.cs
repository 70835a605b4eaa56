/*
 * One tracker log entry for a player: its time, type and text description.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class LogDTO
    {
        public int PlayerId { get; set; }

        public DateTime DateTime { get; set; }

        public TrackerLogTypeEnum LogType { get; set; }

        public string LogDescription { get; set; }
    }
}
