/*
 * Message-only exception type with no members of its own.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class HandsNotFoundException : Exception
    {
        public HandsNotFoundException(string message) : base(message)
        {
                
        }
    }
}
