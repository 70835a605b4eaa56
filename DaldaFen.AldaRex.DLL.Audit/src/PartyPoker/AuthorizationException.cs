/*
 * Exception that also carries a FullMessage text, either given by the caller or copied from the
 * base StackTrace when the exception is constructed.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class AuthorizationException : Exception
    {
        public string FullMessage { get; private set; }

        public AuthorizationException(string message)
            : base(message)
        {
            FullMessage = base.StackTrace;
        }

        public AuthorizationException(string message, string fullMessage)
            : base(message)
        {
            FullMessage = fullMessage;
        }
    }
}
