using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    /// <summary>
    /// Flags, so the modes can be combined, e.g. LocalVerification | UpdateAuditCoverage = 3.
    /// </summary>
    [Flags]
    public enum SaveTournamentMode
    {
        None = 0,

        /// <summary>
        /// Create tournament verification for local data
        /// </summary>
        LocalVerification = 0x01,

        /// <summary>
        /// Update tournament audit history coverage
        /// </summary>
        UpdateAuditCoverage = 0x02,
    }
}
