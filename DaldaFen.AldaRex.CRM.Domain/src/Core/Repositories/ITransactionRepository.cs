/*
 * Extends the generic repository for transactions with a date-range query, a per-user query and a
 * per-user count.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITransactionRepository : IRepository<Transaction>
    {
        IEnumerable<Transaction> GetTransactions(DateTime? beginDate, DateTime? endDate);

        /// <summary>
        /// Both dates are nullable and optional here, while the overload above needs them passed
        /// even when they are null.
        /// </summary>
        IEnumerable<Transaction> GetTransactions(int userId, DateTime? beginDate = null, DateTime? endDate = null);

        int GetTransactionsCount(int userId);
    }
}
