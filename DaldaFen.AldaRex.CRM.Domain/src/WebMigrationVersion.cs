/*
 * One version string with the time it was executed.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebMigrationVersion
    {
        public int Id { get; set; }
        public string Version { get; set; }
        public DateTime ExecutedAt { get; set; }
    }
}
