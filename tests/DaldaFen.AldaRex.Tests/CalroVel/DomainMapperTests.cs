/*
 * Checks the conversions in both directions between the parser's site, currency and buy-in types
 * and the CRM's room enum, currency enum and buy-in entity. It also checks the hyper-EV formula,
 * which can be reached from either side's types and must give the same result.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.DLL.CalroVel;
using HandHistories.Objects.GameDescription;
using Xunit;

namespace DaldaFen.AldaRex.Tests.CalroVel
{
    public class DomainMapperTests
    {
        [Fact]
        public void DomainMapper_RoomCurrencyAndBuyinBothWays()
        {
            Assert.Equal(PokerRoomEnum.PartyPoker, DomainMapper.ConvertToPokerRoomEmun(SiteName.PartyPoker));
            // The mapping is not one-to-one: this site name lands on a room of a different name,
            // so converting back need not return it.
            Assert.Equal(PokerRoomEnum.WPN, DomainMapper.ConvertToPokerRoomEmun(SiteName.Bodog));
            Assert.Equal(SiteName.PartyPoker, DomainMapper.ConvertToSiteNameEnum(PokerRoomEnum.PartyPoker));
            // ConvertToSiteNameEnum also accepts the room as an int.
            Assert.Equal(SiteName.IPoker, DomainMapper.ConvertToSiteNameEnum((int)PokerRoomEnum.IPoker));

            Assert.Equal(CurrencyEnum.CHP, DomainMapper.GetDomainCurrency(Currency.CHIPS));
            Assert.Equal(Currency.EURO, CurrencyEnum.EUR.GetHHParserCurrency());
            Assert.Equal(Currency.CHIPS, DomainMapper.GetHHParserCurrency((int)CurrencyEnum.CHP));
            // Not every domain currency has a parser equivalent, and asking for one without it
            // raises ArgumentException rather than falling back to a default.
            Assert.Throws<ArgumentException>(() => DomainMapper.GetHHParserCurrency((int)CurrencyEnum.GBP));

            var domain = new TournamentBuyin { PrizePoolValue = 9.4m, RakeValue = 0.6m, Currency = CurrencyEnum.USD };
            var buyin = DomainMapper.GetHHBuyin(domain);
            Assert.Equal((9.4m, 0.6m, Currency.USD), (buyin.PrizePoolValue, buyin.Rake, buyin.Currency));
            // Converting back must give an object equal to the original, including prize pool,
            // rake and currency.
            Assert.Equal(domain, DomainMapper.GetDomainTournamentBuyin(buyin));
        }

        // $5 PartyPoker tournament in the newest number range: factor 2.778, so 250 chips above
        // start give (750 / 1500) * 2.778 * 5 - 5.
        [Fact]
        public void HyperEvWon_PartyPoker_BySiteNameAndByRoom()
        {
            // The tournament number selects the number range and, through it, the 2.778 factor.
            const long number = 1933368287;
            var buyin = Buyin.FromBuyinRake(4.7m, 0.3m, Currency.USD);

            // 750/1500 × 2.778 × 5 = 6.945, and minus the 5 buy-in that leaves 1.945; the overload
            // taking the room and domain buy-in must agree.
            Assert.Equal(1.945m, SchoolMathHelper.HyperEvWon(SiteName.PartyPoker, buyin, 250, number));
            Assert.Equal(1.945m, SchoolMathHelper.HyperEvWon(PokerRoomEnum.PartyPoker,
                new TournamentBuyin { PrizePoolValue = 4.7m, RakeValue = 0.3m, Currency = CurrencyEnum.USD }, 250, number));
        }
    }
}
