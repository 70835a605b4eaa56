/*
 * Resolves GGPoker tournament buy-ins from a list of tournament descriptions that is filtered to
 * GGPoker entries once, at construction. A lookup by tag, or by total value plus currency name,
 * must match exactly one description; no match or several matches throw an exception. A single
 * match becomes a Buyin built from that description's prize pool, rake and converted currency.
 */
using HandHistories.Objects.GameDescription;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.DLL.CalroVel;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok
{
    public class GGPokerokBuyinProvider : IBuyinProvider
    {
        private readonly List<TournamentDescription> _tournamentDescriptions;

        public GGPokerokBuyinProvider(List<TournamentDescription> tournamentDescriptions)
        {
            // Filtering here limits both lookups to GGPoker descriptions; ToList builds a new
            // list, so later additions to the caller's list are not seen.
            _tournamentDescriptions = tournamentDescriptions.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker).ToList();
        }

        public Buyin BuyinFor(string buyinTag)
        {
            // Tags is compared with plain string equality, so the match is case-sensitive and the
            // whole tag must be equal.
            var td = _tournamentDescriptions.Where(x => x.Tags == buyinTag).ToList();

            if (td.Count == 0)
            {
                throw new System.Exception("GGPokerok buyin provider error. There is no tournament description with tag: " + buyinTag + ".");
            }

            if (td.Count >= 2)
            {
                throw new System.Exception("GGPokerok buyin provider error. There are multiple tournament descriptions with: " + buyinTag + ".");
            }

            return Buyin.FromBuyinRake(td[0].BuyinPrizePool(), td[0].BuyinRake(), td[0].BuyinCurrency.GetHHParserCurrency(), false);
        }

        public Buyin BuyinFor(decimal buyinTotalValue, string currency)
        {
            // The currency is matched by the enum value's name, ignoring case, so a currency
            // string that differs only in case still matches.
            var td = _tournamentDescriptions.Where(x => x.BuyinTotalValue == buyinTotalValue && x.BuyinCurrency.ToString().Equals(currency, System.StringComparison.OrdinalIgnoreCase)).ToList();

            if (td.Count == 0)
            {
                throw new System.Exception($"GGPokerok buyin provider error. There is no tournament description with buyin total value: {buyinTotalValue}.");
            }

            if (td.Count >= 2)
            {
                throw new System.Exception($"GGPokerok buyin provider error. There are multiple tournament descriptions with buyin total value: {buyinTotalValue}.");
            }

            return Buyin.FromBuyinRake(td[0].BuyinPrizePool(), td[0].BuyinRake(), td[0].BuyinCurrency.GetHHParserCurrency(), false);
        }
    }
}
