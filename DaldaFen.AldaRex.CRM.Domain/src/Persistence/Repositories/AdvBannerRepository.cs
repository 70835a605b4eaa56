/*
 * Gives AdvBanner entities the base repository operations over the shared SchoolDBContext, and
 * exposes that context typed through an as cast that yields null if Context is some other type.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    #region using    

    using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

    #endregion

    public class AdvBannerRepository : Repository<AdvBanner>, IAdvBannerRepository
    {
        public AdvBannerRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }
    }
}
