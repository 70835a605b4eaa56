/*
 * Lists UserWallet rows by a single criterion: the pool-wallet flag, the party-wallet flag, a
 * wallet type id or an owning user id. Every method starts from the same base set, switched to
 * AsNoTracking when asked. The two flag queries can also eager-load the wallet's Type in the same
 * round trip.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class UserWalletRepository : Repository<UserWallet>, IUserWalletRepository
    {
        public UserWalletRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        public IEnumerable<UserWallet> GetPoolWallets(bool includeType, bool asNotTracking = false)
        {
            IQueryable<UserWallet> query = asNotTracking
                                  ? SchoolDBContext.UserWallets.AsNoTracking()
                                  : SchoolDBContext.UserWallets;
            // Include before Where still produces one database query that filters and returns the
            // related Type together.
            if (includeType)
            {
                query = query.Include(x => x.Type);
            }

            // Only wallets flagged as pool wallets are returned; an empty list means none are
            // flagged.
            return query.Where(x => x.IsPoolWallet == true).ToList();
        }

        public IEnumerable<UserWallet> GetPartyAffWallets(bool includeType, bool asNotTracking = false)
        {
            IQueryable<UserWallet> query = asNotTracking
                                  ? SchoolDBContext.UserWallets.AsNoTracking()
                                  : SchoolDBContext.UserWallets;

            if (includeType)
            {
                query = query.Include(x => x.Type);
            }

            return query.Where(x => x.IsPartyWallet == true).ToList();
        }

        /// <summary>
        /// Unlike the flag queries, this method and GetWalletsByUser never include Type, so callers
        /// that need it must load it another way.
        /// </summary>
        public IEnumerable<UserWallet> GetWalletsByType(int walletTypeId,bool asNotTracking = false)
        {
            var query = asNotTracking
                ? SchoolDBContext.UserWallets.AsNoTracking()
                : SchoolDBContext.UserWallets;
            return query.Where(x => x.TypeId == walletTypeId).ToList();
        }

        public IEnumerable<UserWallet> GetWalletsByUser(int userId, bool asNotTracking = false)
        {
            var query = asNotTracking
                ? SchoolDBContext.UserWallets.AsNoTracking()
                : SchoolDBContext.UserWallets;
            return query.Where(x => x.UserId == userId).ToList();
        }
    }
}
