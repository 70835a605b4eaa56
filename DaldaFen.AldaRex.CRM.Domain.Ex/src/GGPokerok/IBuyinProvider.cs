/*
 * Resolves a Buyin either from a text tag or from a total amount and its currency.
 */
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok
{
    public interface IBuyinProvider
    {
        Buyin BuyinFor(string buyinTag);

        Buyin BuyinFor(decimal buyinTotalValue, string currency);
    }
}
