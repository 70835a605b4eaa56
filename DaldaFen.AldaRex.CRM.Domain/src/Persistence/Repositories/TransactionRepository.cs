/*
 * Reads transactions over an optional date range, either for everyone or for one user on either
 * side of the entry, and counts one user's transactions.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Core.Extensions;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TransactionRepository : Repository<Transaction>, ITransactionRepository
    {
        public TransactionRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;

        public IEnumerable<Transaction> GetTransactions(DateTime? beginDate, DateTime? endDate)
        {
            // Date filtering is left to the WithinDateRange extension, which receives the nullable
            // bounds unchanged.
            return SchoolDBContext.Transactions.WithinDateRange(beginDate, endDate).ToList();
        }

        public IEnumerable<Transaction> GetTransactions(int userId, DateTime? beginDate, DateTime? endDate)
        {
            // A user matches as creditor or as debtor. A transaction where the user is both still
            // appears once, because the OR filters each row a single time.
            return SchoolDBContext.Transactions.Where(x => x.CreditUserId == userId || x.DebitUserId == userId).WithinDateRange(beginDate, endDate).ToList();
        }

        public int GetTransactionsCount(int userId)
        {
            // Counted in the database without loading rows, with the same either-side rule and no
            // date limits.
            return SchoolDBContext.Transactions.Count(x => x.CreditUserId == userId || x.DebitUserId == userId);
        }
    }
}
