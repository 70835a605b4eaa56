/*
 * Checks the chip EV that SwitchAlgorithmCalculate gives for hands assembled with HandBuilder.
 * Each theory runs once with a date on each side of the switch, so both rule sets see the same
 * hand. Every test builds the hand in action order, runs the calculator once, and compares
 * ChipEvWon, rounded to cents, against ChipNetWon, the chips hero actually gained or lost. Most
 * cases expect one EV for both dates; the fold-after-all-in case supplies a separate expected
 * value per date.
 */
using System;
using System.Linq;
using DaldaFen.AldaRex.DLL.CalroVel;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;
using Xunit;
using static HandHistories.Objects.Actions.HandActionType;

namespace DaldaFen.AldaRex.Tests.CalroVel
{
    public class ChipEvCalculatorTests
    {
        // Before the switch date PokerTracker's rules apply, after it HoldemManager's.
        private const string PokerTrackerDate = "2018-01-20", HoldemManagerDate = "2018-02-01";

        /// <summary>
        /// Every test goes through the date-dispatching entry point, so the date given to
        /// HandBuilder is all that separates the two InlineData runs.
        /// </summary>
        private static ChipEvResult Calculate(HandHistory hand) => ChipEvCalculator.SwitchAlgorithmCalculate(hand);

        // Hero's AhAs all-in preflop against KhKs (82.64% equity) after antes and blinds; the kings hit a set.
        [Theory]
        [InlineData(PokerTrackerDate)]
        [InlineData(HoldemManagerDate)]
        public void SwitchAlgorithmCalculate_AllInHand_ChipEvFromEquity(string date)
        {
            // Each side puts in 10 + 20/40 + 970/950 = 1000, so the pot is 2000 and the kings take
            // all of it.
            var hand = new HandBuilder(date, "2c7d9hQsKd").Seat("Hero", 1000, "AhAs").Seat("Villain", 1000, "KhKs")
                .Act("Hero", ANTE, 10, Street.Null).Act("Villain", ANTE, 10, Street.Null)
                .Act("Hero", SMALL_BLIND, 20).Act("Villain", BIG_BLIND, 40)
                .Act("Hero", RAISE, 970, allIn: true).Act("Villain", CALL, 950, allIn: true)
                .Show("Hero", "Villain").Win("Villain", 2000).Build();

            var result = Calculate(hand);

            // Hero's share of the 2000 pot at roughly 82.6%, less the 1000 hero put in, gives an
            // EV of about 652.7; rounding to cents keeps the check off further decimals.
            Assert.Equal(652.73m, Math.Round(result.ChipEvWon, 2));
            // Net is simply the 1000 hero put in and lost, whatever the equity.
            Assert.Equal(-1000m, result.ChipNetWon);
            Assert.True(result.WentToShowdown);
        }

        // Everyone folds to hero's raise: the uncalled part comes back, no equity applies.
        private static HandHistory FoldedToHero(string date) =>
            new HandBuilder(date).Seat("Hero", 1000, "AhAs").Seat("Sb", 1000).Seat("Bb", 1000)
                .Act("Hero", ANTE, 5, Street.Null).Act("Sb", ANTE, 5, Street.Null).Act("Bb", ANTE, 5, Street.Null)
                .Act("Sb", SMALL_BLIND, 10).Act("Bb", BIG_BLIND, 20).Act("Hero", RAISE, 60)
                .Act("Sb", FOLD).Act("Bb", FOLD).Act("Hero", UNCALLED_BET, 40).Win("Hero", 65).Build();

        [Theory]
        [InlineData(PokerTrackerDate)]
        [InlineData(HoldemManagerDate)]
        public void SwitchAlgorithmCalculate_DecidedBeforeShowdown_ChipEvIsNetWon(string date)
        {
            var result = Calculate(FoldedToHero(date));

            // Hero puts in 5 + 60 = 65, gets 40 back uncalled and wins the 65 pot, which is 15
            // antes + 10 + 20 + 60 − 40, for a net of 40; with no showdown, EV equals that same
            // 40.
            Assert.Equal(40m, result.ChipNetWon);
            Assert.Equal(40m, result.ChipEvWon);
            Assert.False(result.WentToShowdown);
        }

        [Fact]
        public void GetHandSummaries_NetChipsOfEachPlayer()
        {
            // One summary per seat, in seat order: each blind loses ante plus blind, 5 + 10 = 15
            // and 5 + 20 = 25, while hero's +40 balances them.
            var summaries = HoldemManagerChipEvCalculator.GetHandSummaries(FoldedToHero(HoldemManagerDate));

            Assert.Equal(new[] { ("Hero", 40m), ("Sb", -15m), ("Bb", -25m) },
                summaries.Select(x => (x.Player.PlayerName, x.ChipsNetWon)));
        }

        // AhAs 500 all-in against KhKs and QdQs, 1000 each: hero's 67.09% of the 1500 main pot
        // counts; the 1000 side pot is not hero's.
        [Theory]
        [InlineData(PokerTrackerDate)]
        [InlineData(HoldemManagerDate)]
        public void SwitchAlgorithmCalculate_ThreeWayAllInWithSidePot_HeroEquityInMainPotOnly(string date)
        {
            // Hero's 500 and 500 from each villain make the 1500 main pot; the villains' remaining
            // 500 each form the 1000 side pot, which V1 wins as pot 1.
            var hand = new HandBuilder(date, "2c7d9h3s4d").Seat("Hero", 500, "AhAs").Seat("V1", 1000, "KhKs").Seat("V2", 1000, "QdQs")
                .Act("Hero", RAISE, 500, allIn: true).Act("V1", RAISE, 1000, allIn: true).Act("V2", CALL, 1000, allIn: true)
                .Show("Hero", "V1", "V2").Win("Hero", 1500).Win("V1", 1000, 1).Build();

            var result = Calculate(hand);

            // 1500 × 0.6709 ≈ 1006.4, and less hero's 500 that leaves about 506.4; the side pot
            // adds nothing to hero's EV.
            Assert.Equal(506.36m, Math.Round(result.ChipEvWon, 2));
            // Hero collects the 1500 main pot, for a net of 1500 − 500 = 1000.
            Assert.Equal(1000m, result.ChipNetWon);
        }

        // Hero shoves 1000 into a 600 stack: 400 comes back uncalled, only the 1200 pot is weighed.
        [Theory]
        [InlineData(PokerTrackerDate)]
        [InlineData(HoldemManagerDate)]
        public void SwitchAlgorithmCalculate_UncalledBetReturned_LeftOutOfThePot(string date)
        {
            // Only 600 of hero's 1000 is matched; UNCALLED_BET returns the other 400, so hero
            // risks 600 in a 1200 pot.
            var hand = new HandBuilder(date, "2c7d9hQsKd").Seat("Hero", 1000, "AhAs").Seat("Villain", 600, "KhKs")
                .Act("Hero", RAISE, 1000, allIn: true).Act("Villain", CALL, 600, allIn: true).Act("Hero", UNCALLED_BET, 400)
                .Show("Hero", "Villain").Win("Villain", 1200).Build();

            var result = Calculate(hand);

            // About 82.6% of 1200 is roughly 991.6; less the 600 matched, that gives about 391.6.
            Assert.Equal(391.64m, Math.Round(result.ChipEvWon, 2));
            Assert.Equal(-600m, result.ChipNetWon);
        }

        // A third player folds on the flop after hero's preflop all-in: PokerTracker skips such a
        // hand (EV = net), HoldemManager weighs hero's 907/990 on the flop.
        [Theory]
        [InlineData(PokerTrackerDate, 1000)]
        [InlineData(HoldemManagerDate, 874.24)]
        public void SwitchAlgorithmCalculate_FoldAfterAllIn_RulesDifferByDate(string date, decimal chipEv)
        {
            // V2 is seated without hole cards, so only hero and V1 show. All three put 500 in
            // preflop for a 1500 pot, and V1's flop bet comes back uncalled once V2 folds.
            var hand = new HandBuilder(date, "2c7d9h3s4d").Seat("Hero", 500, "AhAs").Seat("V1", 1000, "KhKs").Seat("V2", 1000)
                .Act("Hero", RAISE, 500, allIn: true).Act("V1", CALL, 500).Act("V2", CALL, 500)
                .Act("V1", BET, 200, Street.Flop).Act("V2", FOLD, 0, Street.Flop).Act("V1", UNCALLED_BET, 200, Street.Flop)
                .Show("Hero", "V1").Win("Hero", 1500).Build();

            var result = Calculate(hand);

            // Later rules: 907/990 × 1500 = 1374.24, less 500 = 874.24. Here 990 is C(45,2), the
            // turn-river pairs left once four hole cards and the flop are known. Earlier rules
            // give the plain 1000 net.
            Assert.Equal(chipEv, Math.Round(result.ChipEvWon, 2));
            Assert.Equal(1000m, result.ChipNetWon);
        }
    }
}
