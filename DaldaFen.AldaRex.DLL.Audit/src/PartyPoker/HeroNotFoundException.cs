/*
 * Exception that also carries a FullMessage text, either supplied by the caller or copied from the
 * base StackTrace when constructed.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class HeroNotFoundException : Exception
    {
        public string FullMessage { get; private set; }

        public HeroNotFoundException(string message) :
                base(message)
        {
            FullMessage = base.StackTrace;
        }
        public HeroNotFoundException(string message,string fullMessage) 
            : base(message)
        {
            FullMessage = fullMessage;
        }
    }
}
