/*
 * Exception thrown when a request to the PartyPoker server, or reading its response, fails.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class PartyPokerServerException : Exception
    {
        public PartyPokerServerException()
        {

        }
        public PartyPokerServerException(string message)
            : base(message)
        {
            
        }
    }
}
