/*
 * Extends the generic repository for user wallets with queries for pool wallets,
 * GetPartyAffWallets, wallets of one type id and wallets of one user.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface IUserWalletRepository : IRepository<UserWallet>
    {
        /// <summary>
        /// includeType has no default, so callers must always pass it.
        /// </summary>
        IEnumerable<UserWallet> GetPoolWallets(bool includeType, bool asNotTracking = false);

        IEnumerable<UserWallet> GetPartyAffWallets(bool includeType, bool asNotTracking = false);

        IEnumerable<UserWallet> GetWalletsByType(int walletTypeId, bool asNotTracking = false);

        IEnumerable<UserWallet> GetWalletsByUser(int userId, bool asNotTracking = false);
    }
}
