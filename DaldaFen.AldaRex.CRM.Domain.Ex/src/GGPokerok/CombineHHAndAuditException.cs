/*
 * Carries a message and an optional inner exception, which is null when it is omitted.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok
{
    public class CombineHHAndAuditException : Exception
    {
        public CombineHHAndAuditException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
