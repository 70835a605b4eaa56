using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport;
using DaldaFen.AldaRex.Tests.Domain;
using HandHistories.Objects.Tournament;
using Xunit;
using static DaldaFen.AldaRex.Tests.DomainEx.HandHistoryImportTests;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>The hero's chips per hand as the import calculates them from the parsed hands (no database filter).</summary>
    [Collection("Db")]
    public class HandHistoryRulesTests
    {
        private static string WinamaxZip()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var file in new[] { WmHands, WmSummary })
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            return path;
        }

        private static DataImportFacade.ParserHand Hand(string file, long handId)
        {
            using (Db.Fresh())
            {
                var (errors, log, sb) = (new List<Exception>(), new DataImportLog(), new StringBuilder());
                var path = file == "ps" ? PsHands : file == "wm" ? WinamaxZip() : IPokerSession;
                var hand = new DataImportFacade.ParserHand(HandHistoryImportStrategy.Create(path, null).ParseHandHistory(out _, ref errors, ref log, ref sb, false, null).Single(x => x.HandId == handId));
                hand.Calculate(default);
                return hand;
            }
        }

        [Theory]
        // a hand that ends before the showdown: the hero checks the big blind and folds the flop
        [InlineData("ps", 240000000002, -20, false)]
        // uncalled bets go back, whether the site writes it (PokerStars) or not (Winamax, iPoker)
        [InlineData("ps", 240000000001, 30, false)]
        [InlineData("wm", 12345670001, 50, false)]
        [InlineData("ipoker", 66000001, 30, false)]
        // antes are paid on top of the blinds
        [InlineData("ps", 240000000004, 20, true)]
        [InlineData("ipoker", 66000002, 485, true)]
        // all-in players and side pots: the hero takes the main pot and the side pot
        [InlineData("ps", 240000000003, 970, true)]
        [InlineData("wm", 12345670002, 950, true)]
        public void HeroNetChipsOfAHand(string file, long handId, decimal net, bool showdown)
        {
            var hand = Hand(file, handId);

            Assert.Equal(net, hand.ChipNetWon);
            Assert.Equal(showdown, hand.WentToShowdown);
        }

        [Theory]
        // an opponent all-in before the flop, called: the hero's result is weighed by equity (pot, hero's share)
        [InlineData("ps", 240000000004, 40, 20)]
        [InlineData("wm", 12345670002, 1440, 490)]
        [InlineData("ipoker", 66000002, 965, 480)]
        public void AllInHandsAreValuedByEquity(string file, long handId, decimal pot, decimal share)
        {
            var hand = Hand(file, handId);

            Assert.NotEqual(hand.ChipNetWon, hand.ChipEvWon);
            Assert.InRange(hand.ChipEvWon.Value, -share, pot - share);
            // no one all-in facing the hero's bets: the result stands as played
            Assert.Equal(970m, Hand("ps", 240000000003).ChipEvWon);
        }

        [Fact]
        public void SummariesGiveTheHeroWinningsAndThePrizePool()
        {
            var errors = new List<Exception>();
            var wmZip = WinamaxZip();
            var psZip = new CRM.Domain.Ex.HHImport.ArchiveHandlers.PokerStarsArchiveMultiFileHandler().Zip(new List<string> { PsHands, PsSummary });

            ((WinamaxHHArchiveImportStrategy)HandHistoryImportStrategy.Create(wmZip, null)).ParseHandHistory(out List<TournSummary> wm, ref errors);
            ((PokerStarsHHArchiveMultiFileImportStrategy)HandHistoryImportStrategy.Create(psZip, null)).ParseHandHistory(out List<TournSummary> ps, ref errors);

            Assert.Empty(errors);
            Assert.Equal((700000001L, 10m, 10m, 5m), (wm.Single().TournId, wm.Single().PrizePoolAmount, wm.Single().Players["Hero"].Winnings.Amount, wm.Single().Buyin.TotalBuyin()));
            Assert.Equal(new[] { ("Hero", 20m), ("Kat 77", 0m), ("Mo", 0m) }, ps.Single().Players.Select(x => (x.PlayerName, x.Winnings.Amount)));
            Assert.Equal((20m, 4.80m, 0.20m), (ps.Single().PrizePoolAmount, ps.Single().Buyin.PrizePoolValue, ps.Single().Buyin.Rake));
        }
    }
}
