/*
 * Reads transaction accounts, selected either by type or by group.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class TransactionAccountRepository : Repository<TransactionAccount>, ITransactionAccountRepository
    {
        public TransactionAccountRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;
        
        /// <summary>
        /// Which overload runs depends on whether a TransAccountType or a TransAccountGroup is
        /// passed. Both run the query at once through ToList and give an empty list when nothing
        /// matches.
        /// </summary>
        public IEnumerable<TransactionAccount> GetAccounts(TransAccountType type)
        {
            return SchoolDBContext.TransactionAccounts.Where(x => x.Type == type).ToList();
        }

        public IEnumerable<TransactionAccount> GetAccounts(TransAccountGroup group)
        {
            return SchoolDBContext.TransactionAccounts.Where(x => x.Group == group).ToList();
        }
    }
}
