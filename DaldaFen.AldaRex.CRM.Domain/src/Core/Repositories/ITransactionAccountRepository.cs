/*
 * Extends the generic repository for transaction accounts with two GetAccounts overloads, picked
 * by passing a type or a group value.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITransactionAccountRepository : IRepository<TransactionAccount>
    {
        IEnumerable<TransactionAccount> GetAccounts(TransAccountType type);

        IEnumerable<TransactionAccount> GetAccounts(TransAccountGroup group);
    }
}
