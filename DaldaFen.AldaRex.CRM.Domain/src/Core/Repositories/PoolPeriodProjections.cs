/*
 * Defines bit flags that the pool-period lookups take to choose which projections to include.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    /// <summary>
    /// Each member is a distinct power of two, so they combine with OR: IncludeContracts |
    /// IncludeResults is 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum PoolPeriodProjections
    {
        None = 0,
        IncludeContracts = 1 << 0,
        IncludeSettings = 1 << 1,
        IncludeResults = 1 << 2,
        IncludeClosedResults = 1 << 3
    }
}
