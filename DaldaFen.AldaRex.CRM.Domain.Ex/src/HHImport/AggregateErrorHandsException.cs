/*
 * Groups the exceptions raised while calculating hands into one AggregateException with a fixed
 * message.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class AggregateErrorHandsException : AggregateException
    {
        public AggregateErrorHandsException(IEnumerable<Exception> innerExceptions)
            :base("Hands calculation exception.", innerExceptions)
        {

        }
    }
}
