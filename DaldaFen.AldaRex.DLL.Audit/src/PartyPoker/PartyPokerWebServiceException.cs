/*
 * Exception whose message gets a fixed support notice appended; the parameterless constructor adds
 * no text.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public class PartyPokerWebServiceException : Exception
    {
        //Additional message text
        static string _additionalMessageText =
            "\nPlease, send email about this problem at support@helpdesk.example.\nLogs will be automatically sent to server.";
        public PartyPokerWebServiceException()
        {

        }
        /// <summary>
        /// The notice starts with a newline, so it appears on its own line after the caller's
        /// message.
        /// </summary>
        public PartyPokerWebServiceException(string message)
            : base(message + _additionalMessageText)
        {
            
        }
    }
}
